/*
 * Serializable user profile saved as XML, holding per-game lists of timed performance records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
[Serializable]
public class UserData
{
    public int UserID { get; set; }
    public string Name { get; set; }
    public int Age { get; set; }
    public string SchoolName { get; set; }
    public int SchoolYear { get; set; }
    public bool isBoy { get; set; }
    public bool useMaleChar { get; set; }
    public bool useRightHand { get; set; }
    public RuntimePlatform Plataform { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime DeletedOn { get; set; }
    public List<GameData> Games { get; set; }
    /// <summary>
    /// True only when each of the first six games has a level-2 performance above zero; five
    /// qualifying games give a count of 5 and false. Games must hold at least six entries.
    /// </summary>
    public bool IsEncerramentoUnlocked
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                List<PerformanceData> perf = Games[i].Performances.Where(x => x.Level == 2 && x.Performance > 0).ToList();
                if (perf.Count > 0)
                    count++;
            }
            return count >= 6;
        }
    }
}
[Serializable]
public class GameData
{
    /// <summary>
    /// The parameterless constructor serves the XML serializer and leaves Performances null, while
    /// the (id, name) constructor starts it empty.
    /// </summary>
    public GameData() { }

    public GameData(int id, string name)
    {
        GameID = id;
        Name = name;
        Performances = new List<PerformanceData>();
    }

    public int GameID { get; set; }
    public string Name { get; set; }
    public List<PerformanceData> Performances { get; set; }
}
[Serializable]
public class PerformanceData
{
    public PerformanceData() { }

    public int Game { get; set; }
    public int Level { get; set; }
    public float Performance { get; set; }
    public int Score { get; set; }
    public int Stars { get; set; }
    public DateTime StartedAt { get; set; }
    public DateTime FinishedAt { get; set; }

    /// <summary>
    /// Start stamps game, level and start time, and Finish later records the results and end time,
    /// so a completed record carries both timestamps.
    /// </summary>
    public void Start(int id, int level)
    {
        Game = id;
        Level = level;
        StartedAt = DateTime.Now;
    }
    public void Finish(float performance, int score, int stars)
    {
        Performance = performance;
        Score = score;
        Stars = stars;
        FinishedAt = DateTime.Now;
    }
}
