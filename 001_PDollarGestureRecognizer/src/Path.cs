/*
 * Serializable record holding a path id, a step count and a list of step values.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Path
{
    public int pathId;

    public int stepsTaken;

    public List<int> stepsRegister;
}
