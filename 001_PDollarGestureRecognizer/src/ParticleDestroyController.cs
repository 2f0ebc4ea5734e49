/*
 * Destroys its game object once the attached particle system stops playing, checking once per
 * frame from a coroutine started in Start.
 */
using UnityEngine;
using System.Collections;

public class ParticleDestroyController : MonoBehaviour
{
    private ParticleSystem particle;

    void Start()
    {
        particle = GetComponent<ParticleSystem>();
        StartCoroutine(DestroyDelay());
    }

    private IEnumerator DestroyDelay()
    {
        while (particle.isPlaying)
        {
            yield return null;
        }

        Destroy(gameObject);
    }
}
