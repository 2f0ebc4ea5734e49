/*
 * Reusable projectile. Awake collects its MoveObject, collider, renderers and particle systems,
 * works out how long the particles need to play out, and leaves it hidden and Available. Init
 * positions it, shows it and marks it busy. SetState switches movement, collision, mesh renderers
 * and particles together and restarts the grow-in scale animation. Hitting a DejSolObjHolder
 * damages that object, and a Finish-tagged collider only ends the shot. Either way Deactivate
 * hides it, waits the particle time, disables the GameObject and makes it Available again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MoveObject))]
public class DejSolTiro : MonoBehaviour 
{
    #region Public Referencies
    public ParticleSystem faiscas;
    #endregion

    #region Accessors
    public bool Available { get; private set; }
    #endregion

    #region Local Referencies
    ParticleSystem[] _particles;
    MoveObject _moveObject;

    Collider _collider;
    Renderer[] _renderes;

    float _particleTimer;
    #endregion

    #region Unity Methods
    void Awake()
    {
        _moveObject = GetComponent<MoveObject>();
        _collider = GetComponent<Collider>();
        _particles = GetComponentsInChildren<ParticleSystem>();

        List<Renderer> tempRenderes = new List<Renderer>();
        foreach(Renderer rend in GetComponentsInChildren<Renderer>())
        {
            ParticleSystem p = rend.GetComponent<ParticleSystem>();
            if (p)
            {
                // Keeps the largest duration plus constant start lifetime, so systems of 1+0.5 and
                // 2+0.3 give 2.3. Renderers that carry a particle system stay out of _renderes, so
                // SetState toggles only the other renderers.
                float duration = p.main.duration + p.main.startLifetime.constant;
                if (duration > _particleTimer)
                {
                    _particleTimer = duration;
                }
            }
            else
            {
                tempRenderes.Add(rend);
            }
        }

        _renderes = tempRenderes.ToArray(); 

        // Adds one second of margin, so 2.3 becomes 3.3.
        _particleTimer++;
        Available = true;
        
        SetState(false);
    }

    public void Init(Vector3 localPosition)
    {
        transform.localPosition = localPosition;

        gameObject.SetActive(true);
        Available = false;
        SetState(true);
    }

    void SetState(bool activate)
    {
        _moveObject.enabled = activate;
        _collider.enabled = activate;
        foreach(Renderer rend in _renderes)
        {
            rend.enabled = activate;
        }

        foreach(ParticleSystem part in _particles)
        {
            if(activate)
            {
                part.Play();
            }
            else
            {
                part.Stop();
            }
        }

        transform.localScale = new Vector3(0.1F, 0.1F, 0.1F);
        faiscas.transform.localScale = new Vector3(0.1F, 0.1F, 0.1F);

        StartCoroutine(ScaleShot());
    }

    IEnumerator ScaleShot()
    {
        int velocity = 6;
        // Each frame multiplies the scale by 1 + deltaTime * 6, so growth from 0.1 is exponential
        // until x exceeds 1. At 60 fps the factor is 1.1 per frame, which takes about 25 frames.
        // The sparks grow by the projectile's scale until their own x exceeds 0.7.
        while (transform.localScale.x <= 1)
        {
            transform.localScale += transform.localScale * TimeController.deltaTime * velocity;

            if(faiscas.transform.localScale.x <= 0.7F)
            {
                faiscas.transform.localScale += transform.localScale * TimeController.deltaTime * velocity;
            }

            yield return null;
        }

    }
    #endregion

    #region Coroutines
    IEnumerator Deactivate()
    {
        SetState(false);
        yield return TimeController.WaitForSeconds(_particleTimer);

        gameObject.SetActive(false);

        Available = true;
    }
    #endregion

    void OnTriggerEnter(Collider collider)
    {
        DejSolObjHolder hit = collider.GetComponent<DejSolObjHolder>();
        if (hit)
        {
            hit.TomarDano();
            StartCoroutine(Deactivate());
        }
        else
        {
            if(collider.CompareTag("Finish"))
            {
                StartCoroutine(Deactivate());
            }
        }
    }
}
