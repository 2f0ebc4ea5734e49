/*
 * Object the player breaks by hitting it, holding an id, a hit count and the controller that
 * spawned it. One Init overload marks it as a tutorial example with a destroy callback. The other
 * sets the id, resistance and controller, then plays a water splash once its MoveObject stops
 * following its bezier. Each TomarDano lowers the count and blinks while the count stays above
 * zero. At zero it reports to the callback or the controller, spawns the destroy effect and
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DejSolObjHolder : LocalMonoBehaviour 
{
    #region Public Referencies
    public ParticleSystem partWaterSplash;

    public GameObject partDestroy;
    #endregion

    #region Local Referencies
    BlinkObject _blinkController;
    #endregion

    #region Local Variables
    int resistencia;
    G3DejetosSolidosController _controller;
    #endregion
    #region Accessors
    public int Id { get; private set; }
    public float SizeX { get; private set; }
    #endregion

    #region Public Methods
    bool tutorialExample;
    System.Action callBackDestroy;

    public void Init(System.Action callBackDestroy)
    {
        tutorialExample = true;
        this.callBackDestroy = callBackDestroy;

        AudioManager.PlayOneShot(AudioEvent.G3_SpawnObject);
    }

    public void Init(int id,int resistencia,G3DejetosSolidosController controller)
    {
        Id = id;
        this.resistencia = resistencia;
        _controller = controller;

        AudioManager.PlayOneShot(AudioEvent.G3_SpawnObject);
        StartCoroutine(SplashOnWater());
    }
    #endregion
    #region Corotuines
    IEnumerator SplashOnWater()
    {
        MoveObject move = GetComponent<MoveObject>();

        yield return new WaitUntil(() => !move.followingBezier);

        partWaterSplash.Play();
    }
    #endregion
    #region Unity Methods
    void Awake()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if(box)
        {
            // Half the collider width in local units, so a box 2 wide gives 1.
            SizeX = box.size.x * 0.5f;
        }

        _blinkController = GetComponent<BlinkObject>();
    }

    public void TomarDano()
    {
        // With a resistance of 3, the first two hits blink and the third destroys. The tutorial
        // overload never sets resistencia, so there it starts at 0, and the first hit drops it to
        // -1 and destroys the object.
        resistencia--;
        if(resistencia > 0)
        {
            AudioManager.PlayOneShot(AudioEvent.G3_HitObjects);

            if (_blinkController)
            {
                _blinkController.StartBlink();
            }
        }
        else
        {
            AudioManager.PlayOneShot(AudioEvent.G3_ObjectDestroid);

            if(tutorialExample)
            {
                callBackDestroy.Invoke();
            }
            else
            {
                _controller.RemoveObjectInstance(gameObject, true);
            }

            Instantiate(partDestroy, transform.position, partDestroy.transform.rotation);

            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Water"))
        {
            partWaterSplash.Play();
            AudioManager.PlayOneShot(AudioEvent.G3_ObjectDrop);
        }
    }
    #endregion
}
