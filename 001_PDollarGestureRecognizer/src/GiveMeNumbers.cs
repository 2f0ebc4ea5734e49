/*
 * Holds two transforms and two floats; Start and Update are empty.
 */
using UnityEngine;

public class GiveMeNumbers : MonoBehaviour
{
    public Transform spineBase, wristRight;
    public float dX, dY;

    void Start()
    {

    }

    void Update()
    {
    }
}
