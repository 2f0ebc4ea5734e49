using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves its object to position.finalState over duration seconds of game time, then calls
/// onCompleteAll once.
/// </summary>
public class Transitioner : MonoBehaviour
{
    public delegate void OnCompleteAll();
    public OnCompleteAll onCompleteAll;

    public float duration = 1;
    public bool isOpen;
    public Vector3State position = new Vector3State();

    public void Play()
    {
        StopAllCoroutines();
        StartCoroutine(Move(transform.position, position.finalState));
    }

    IEnumerator Move(Vector3 from, Vector3 to)
    {
        for (float t = 0; t < duration; t += TimeController.deltaTime)
        {
            transform.position = Vector3.Lerp(from, to, t / duration);
            yield return null;
        }
        transform.position = to;
        // Open once the object rests at its final state.
        isOpen = true;
        if (onCompleteAll != null)
            onCompleteAll();
    }

    [Serializable]
    public class Vector3State
    {
        public Vector3 finalState;
    }
}
