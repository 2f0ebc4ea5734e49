/*
 * Marks a trigger collider with the wall side that objects react to.
 */
using UnityEngine;

public class FontesPoluicaoWall : MonoBehaviour
{
    public enum Wall { left, right, up, down }
    public Wall wallType;

}
