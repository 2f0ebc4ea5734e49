/*
 * Serializable per-level settings for the G5 minigame, grouped under a named config; the Range
 * limits apply only in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class G5FontesPoluicaoConfig
{
    public string Name;
    public List<G5FontesPoluicaoLevelConfig> Config;
}

[Serializable]
public class G5FontesPoluicaoLevelConfig
{
    public string Name;
    [Tooltip("Não absorver itens errados")]
    public bool NotAbsorbWrongItens;
    [Tooltip("Dar dano por jogada errada")]
    public bool DamagePerWrongMove;
    [Range(1, 50)]
    public int ObjectsToInstantiate;
    [Range(0.1f, 8)]
    public float InstantiateDelay;
    [Range(0.5f, 5)]
    public float ObjectsVelocity;
    /// <summary>
    /// Tutorial steps index this list with (int)tipo - 1.
    /// </summary>
    public List<FontesDePoluicaoTipo> ObjsTypes;
}
