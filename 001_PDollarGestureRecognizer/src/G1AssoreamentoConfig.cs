/*
 * Serializable tuning data: a named list of per-level settings for draw time, allowed gesture
 * types, number of areas, gestures per trash and trashes per area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class G1AssoreamentoConfig
{
    public string Name;
    public List<G1AssoreamentoLevelConfig> Config;
}
[Serializable]
public class G1AssoreamentoLevelConfig
{
    public string Name;
    /// <summary>
    /// The ranges limit the values in the inspector only.
    /// </summary>
    [Tooltip("Tempo para executar os desenhos")]
    [Range(1, 30)]
    public float TimeToFinishDraw;
    [Tooltip("Tipos de Símbolos")]
    public List<GestureType> GestureTypes;
    [Tooltip("Quantidade de Telas")]
    [Range(1, 10)]
    public int Areas;
    [Tooltip("Quantidade de Símbolos por Obstáculos")]
    [Range(1, 10)]
    public int GesturesPerTrash;
    [Tooltip("Quantidade de Obstáculos por Tela")]
    [Range(1, 10)]
    public int TrashesPerArea;
}
