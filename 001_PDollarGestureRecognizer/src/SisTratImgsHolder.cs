/*
 * Serializable data for one pipe: three sprites and two Vector2 positions.
 */
using UnityEngine;

[System.Serializable]
public class SisTratImgsHolder
{
    public Sprite sprArt;
    public Sprite sprWater;
    public Sprite sprMask;
    public Vector2 zeroPos;
    public Vector2 onePos;
}
