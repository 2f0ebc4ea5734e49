/*
 * Serializable data edited in the inspector for the treatment-system minigame: named lists of
 * level settings, each giving grid size, path step count, fill time and special-pipe count, plus
 * pipe scale and vertical position settings keyed by row count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class G4SisTratConfig
{
    public string Name;
    public List<G4SisTratLevelConfig> Config;
}

[Serializable]
public class G4SisTratLevelConfig
{
    public string Name;
    /// <summary>
    /// Range attributes only limit the inspector sliders; values set from code or deserialized are
    /// not clamped.
    /// </summary>
    [Range(3, 8)]
    public int Collums;
    [Range(3, 6)]
    public int Rows;
    [Range(2, 18)]
    public int Steps;
    [Range(5, 60)]
    public float FillDuration;
    [Range(0, 5)]
    public int SpecialPipes;
}

[Serializable]
public class G4SisTratPipeScalation
{
    public string Name;
    [Range(3, 6)]
    public int Rows;
    [Range(1, 2)]
    public float Scale;
    public int YPosition;
}
