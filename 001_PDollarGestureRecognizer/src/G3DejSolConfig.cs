/*
 * Serializable data shapes filled in the inspector. A named list of level settings holds the
 * object count, spawn delay, speed between 0.5 and 10, and allowed object types. A separate
 * mapping links each object type to its prefab and a damage from 1 to 10.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class G3DejSolConfig
{
    public string Name;

    public List<G3DejSolLevelConfig> Config;
}

[System.Serializable]
public class G3DejSolLevelConfig
{
    public string Name;

    public int ObjectsToInstantiate;

    public float InstantiateDelay;

    [Range(0.5f, 10)]
    public float ObjectsVelocity;
    

    public List<DejSolObjType> ObjsTypes;
}

[System.Serializable]
public class G3DejSolObjsPrefabs
{
    public string Name;

    public DejSolObjType Type;
    
    public DejSolObjHolder Prefab;

    [Range(1, 10)]
    public int Damage;
}
