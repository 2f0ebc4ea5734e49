/*
 * Serializable level settings for the DepoQui mini-game, grouped in named lists with separate
 * Kinect and tablet variants. Both share wave and spawn timing from G2DepoQuiLevelConfig. Kinect
 * levels add the seconds a crack takes to heal, and tablet levels the clicks it takes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class G2DepoQuiKinectConfig
{
    public string Name;
    public List<G2DepoQuiLevelKinectConfig> Config;
}

[Serializable]
public class G2DepoQuiTabletConfig
{
    public string Name;
    public List<G2DepoQuiLevelTabletConfig> Config;
}

[Serializable]
public class G2DepoQuiLevelConfig
{
    public string Name;
    [UnityEngine.Range(1, 10)]
    [UnityEngine.Tooltip("Qtd de ondas")]
    public int WavesNumber = 3;
    [UnityEngine.Range(1, 100)]
    [UnityEngine.Tooltip("Qtd de objetos por onda")]
    public int ObjectsPerWave = 10;
    [UnityEngine.Range(0, 10)]
    [UnityEngine.Tooltip("Máximo de objetos ao mesmo tempo")]
    public int MaxActiveObjects = 3;
    [UnityEngine.Range(1, 20)]
    [UnityEngine.Tooltip("Atraso entre as ondas")]
    public float DelayBetweenWaves = 3;
    [UnityEngine.Range(0.1f, 10)]
    [UnityEngine.Tooltip("Atraso entre os objetos")]
    public float DelayBetweenObjects = 3;
}

[Serializable]
public class G2DepoQuiLevelKinectConfig : G2DepoQuiLevelConfig
{
    [UnityEngine.Range(0.1f, 10)]
    [UnityEngine.Tooltip("Segundos para tapar o buraco")]
    public float SecondsToFinish = 3;
}

[Serializable]
public class G2DepoQuiLevelTabletConfig : G2DepoQuiLevelConfig
{
    [UnityEngine.Range(1, 10)]
    [UnityEngine.Tooltip("Cliques para tapar o buraco")]
    public float ClicksToFinish = 3;
}
