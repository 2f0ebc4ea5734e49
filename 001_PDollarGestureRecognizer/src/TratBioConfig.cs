/*
 * Serializable level settings: a named list of levels, each with a grid size, counts, batch sizes
 * and delays for dirty spots and solids, and a plant count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class G6TratBioConfig
{
    public string Name;
    public List< G6TratBioLevelConfig > Config;
}

[Serializable]
public class G6TratBioLevelConfig
{
    public string Name;
    /// <summary>
    /// Range bounds only the inspector slider; values assigned in code are not clamped.
    /// </summary>
    [Range(3, 7)] public int Column;
    [Range(2, 6)] public int Row;
    [Range(0, 50)] public int NumberOfDirty;
    [Range(0, 8)] public int DirtyPerTime;
    [Range(0.0f, 6.0f)] public float DelayBetweenDirty;
    [Range(2, 8)] public int NumberOfPlants;
    [Range(0.0f, 6.0f)] public float DelayBetweenSolids;
    [Range(0, 8)] public int SolidsPerTime;
    [Range(0, 21)] public int NumberOfSolids;
}
