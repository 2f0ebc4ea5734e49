/*
 * Component exposing an inspector array of SisTratImgsHolder sprite and position sets.
 */
using UnityEngine;

public class SisTratImgsHolderPrefab : MonoBehaviour
{
    public SisTratImgsHolder[] pipesPrefabs;
}
