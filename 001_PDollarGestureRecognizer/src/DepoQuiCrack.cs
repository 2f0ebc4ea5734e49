/*
 * Shows one crack on the tube along with its effects. These are a renderer whose scale (Kinect) or
 * texture (tablet) tracks remaining health, an emitter whose rates scale with it, a heal particle
 * system and a looping crack sound. Init caches the renderer, scale and emission rates and must
 * run before any Set or UpdateCrack call; DepoQuiCollider then drives Set, UpdateCrack and
 * HealCrack.
 */
using UnityEngine;

public class DepoQuiCrack : LocalMonoBehaviour
{
    public bool isActive { get { return _crackRender.enabled; } }

    public ParticleSystem healParticle;
    G2DepoQuiController _controller;

    Renderer _crackRender;
    Vector3 _crackScale;

    ParticleEmitter _particleEmitter;
    float _initialMinEmission;
    float _initialMaxEmission;

    System.Action callBack;
    bool isTutorial;

    /// <summary>
    /// -1 while no crack loop plays; Set(false) stops and plays the success sound only after one.
    /// </summary>
    int audioSourceID = -1;

    public void Init()
    {
        _controller = (G2DepoQuiController)MiniGameManager;

        _crackRender = GetComponentInChildren<Renderer>();
        _crackScale = _crackRender.transform.localScale;

        _particleEmitter = GetComponentInChildren<ParticleEmitter>();
        _initialMinEmission = _particleEmitter.minEmission;
        _initialMaxEmission = _particleEmitter.maxEmission;

        Set(false);
    }

    /// <summary>
    /// Same setup as Init, also storing a callback and setting the tutorial flag.
    /// </summary>
    public void Init(System.Action callBack)
    {
        _controller = (G2DepoQuiController)MiniGameManager;

        _crackRender = GetComponentInChildren<Renderer>();
        _crackScale = _crackRender.transform.localScale;

        _particleEmitter = GetComponentInChildren<ParticleEmitter>();
        _initialMinEmission = _particleEmitter.minEmission;
        _initialMaxEmission = _particleEmitter.maxEmission;

        this.callBack = callBack;
        isTutorial = true;

        Set(false);
    }

    public void Set(bool enable)
    {
        Set(enable, Vector3.zero, Vector3.zero);
    }

    public void Set(bool enable, Vector3 position, Vector3 normal)
    {
        transform.position = position;
        // Turns the crack's up axis to match the surface normal.
        transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);

        HealCrack(false);
        _crackRender.enabled = enable;

        if (enable)
        {
            UpdateCrack(1f);

            // UpdateCrack only scales on this build, so the full-health texture is set here.
            if(!GameController.VersaoTablet)
            {
                _crackRender.material.mainTexture = _controller.GetCrackTexture(1f);
            }

            audioSourceID = AudioManager.PlayLoop(AudioEvent.G2_CrackStart);
        }
        else if (audioSourceID >= 0)
        {
            AudioManager.Stop(audioSourceID);
            audioSourceID = -1;
            // A disable after the crack was opened plays the success sound.
            AudioManager.PlayOneShot(AudioEvent.G1_Success);
        }
  
        _particleEmitter.emit = enable;
    }

    /// <summary>
    /// value runs from 1 (fresh crack) to 0 (healed). On Kinect the scale goes from 10% to full:
    /// 0.5 gives 0.1 + 0.5 × 0.9 = 0.55 of the original. Emission rates scale linearly to zero, so
    /// 0.5 halves them.
    /// </summary>
    public void UpdateCrack(float value)
    {
        if(GameController.VersaoTablet)
        {
            _crackRender.material.mainTexture = _controller.GetCrackTexture(value);
        }
        else
        {
            _crackRender.transform.localScale = Vector3.Lerp(_crackScale * 0.1f, _crackScale, value);
        }

        _particleEmitter.minEmission = Mathf.Lerp(0, _initialMinEmission, value);
        _particleEmitter.maxEmission = Mathf.Lerp(0, _initialMaxEmission, value);
    }

    public void HealCrack(bool isOn)
    {
        if (isOn)
        {
            // Plays only when stopped, so calling this every frame does not restart the effect.
            if (!healParticle.isPlaying)
                healParticle.Play();
        }
        else
        {
            healParticle.Stop();
        }
    }
}
