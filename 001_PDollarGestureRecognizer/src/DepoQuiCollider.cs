/*
 * Turns one clickable UI button into a crack target that the player heals down from full health.
 * Activate or ActivateTutorialMode arms it, sets HealthPoints to 1 and places the paired
 * DepoQuiCrack. On the Kinect build, Update drains health over time while TestPointer reports a
 * hand inside the button; on the tablet build, each OnPointerDown drains a fixed share.
 * UpdateHealth drives the crack visuals and weld particles. Once health drops to 0.01 or below, it
 * hands completion to finishDelegate, or in tutorial mode to the tutorial callback followed by
 * SetFinished.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DepoQuiCollider : LocalMonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    #region Info

    /// <summary>
    /// Bit mask of pointer ids inside the button, one bit per id as set by TestPointer; any set bit
    /// means the crack is being healed.
    /// </summary>
    int _pointersOver;

    G2DepoQuiController _controller;
    DepoQuiCrack _crackHolder;

    /// <summary>
    /// World position and surface normal where the paired crack is placed on each activation; set
    /// by Init.
    /// </summary>
    internal Vector3 _tubePosition;
    internal Vector3 _tubeNormal;

    public delegate void Finished(int id);
    /// <summary>
    /// Called with ID when a non-tutorial crack is healed; it must be assigned before then, since
    /// invoking a null delegate throws.
    /// </summary>
    public Finished finishDelegate;

    bool isTutorial;
    Action callBackTutorial;
    /// <summary>
    /// Hold the seconds and clicks to finish in tutorial mode; the damage properties below use
    /// their reciprocals, so these act as durations and counts.
    /// </summary>
    float damagePerSecondTutorial;
    float damagePerClickTutorial;

    /// <summary>
    /// -1 while no heal loop sound plays; otherwise the id returned by AudioManager.PlayLoop,
    /// needed to stop it.
    /// </summary>
    int audioSourceID = -1;
    #endregion

    #region Properties



    public int ID { get; private set; }
    public float HealthPoints { get; private set; }
    public RectTransform rtHolder { get; private set; }
    public Button btHolder { get; private set; }

    /// <summary>
    /// The button's interactable flag doubles as the armed state: Awake clears it, the activate
    /// methods set it, SetFinished clears it again.
    /// </summary>
    public bool Active { get { return btHolder.interactable; } }
    bool isPointerOver { get { return _pointersOver > 0; } }

    /// <summary>
    /// Health starts at 1, so the reciprocal of the finish time is the loss per second:
    /// SecondsToFinish 3 gives 1/3 per second, about 3 seconds of hovering.
    /// </summary>
    float DamagePerSecond { get { return isTutorial ? 1f / damagePerSecondTutorial : 1f / _controller.SecondsToFinish; } }
    /// <summary>
    /// Likewise ClicksToFinish 3 removes 1/3 per click, so the third click brings health to about
    /// zero.
    /// </summary>
    float DamagePerClick { get { return isTutorial ? 1f / damagePerClickTutorial : 1f / _controller.ClicksToFinish; } }
    #endregion

    #region Initial Methods

    /// <summary>
    /// Stores placement data and clears the pointer mask; the button stays disarmed until an
    /// activate call.
    /// </summary>
    public void Init(int id, Vector3 position, Vector3 normal)
    {
        ID = id;
        _tubePosition = position;
        _tubeNormal = normal;

        _pointersOver = 0;
    }

    public void Activate(DepoQuiCrack crack)
    {
        // Outside play mode the call does nothing.
        if (Application.isPlaying)
        {
            HealthPoints = 1f;

            btHolder.interactable = true;

            _crackHolder = crack;
            _crackHolder.Set(true, _tubePosition, _tubeNormal);
        }
    }

    public void ActivateTutorialMode(DepoQuiCrack crack, Action callBack, float damagePerSecond, float damagePerClick)
    {
        if (Application.isPlaying)
        {
            HealthPoints = 1f;
            btHolder.interactable = true;

            _crackHolder = crack;
            _crackHolder.Set(true, _tubePosition, _tubeNormal);

            // Tutorial values replace the controller's until the crack is healed or
            // DisableTutorialMode runs.
            isTutorial = true;
            callBackTutorial = callBack;

            damagePerSecondTutorial = damagePerSecond;
            damagePerClickTutorial = damagePerClick;
        }
    }

    /// <summary>
    /// Leaves tutorial mode and finishes the crack without calling either callback; needs a crack
    /// from an earlier activation.
    /// </summary>
    public void DisableTutorialMode()
    {
        isTutorial = false;
        SetFinished();
    }
    #endregion

    #region Monobehavior

    void Awake()
    {
        // The mini-game manager must be a G2DepoQuiController; the cast throws for any other
        // non-null type.
        _controller = (G2DepoQuiController)MiniGameManager;

        btHolder = GetComponent<Button>();
        btHolder.interactable = false;

        rtHolder = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (Active)
        {
            // Continuous draining runs only on the Kinect build; the tablet build heals in
            // OnPointerDown.
            if (!GameController.VersaoTablet)
            {
                if (isPointerOver)
                {
                    HealthPoints -= DamagePerSecond * TimeController.deltaTime;
                    UpdateHealth();

                    // The id check starts the loop once per hover instead of stacking a new loop
                    // every frame.
                    if (audioSourceID == -1)
                    {
                        audioSourceID = AudioManager.PlayLoop(AudioEvent.G2_HealCrackKinect);
                    }
                }
                else
                {
                    if (audioSourceID != -1)
                    {
                        AudioManager.Stop(audioSourceID);
                        audioSourceID = -1;
                    }
                }
            }
        }
        else
        {
            // Any loop still playing once the button is no longer active is stopped here.
            if (audioSourceID != -1)
            {
                AudioManager.Stop(audioSourceID);
                audioSourceID = -1;
            }
        }
    }

    /// <summary>
    /// Disarms the button, hides the crack, which plays its success sound if its loop had started,
    /// and stops the heal loop.
    /// </summary>
    public void SetFinished()
    {
        btHolder.interactable = false;
        _crackHolder.Set(false);
        _controller.SetMouse(false);

        if (audioSourceID != -1)
        {
            AudioManager.Stop(audioSourceID);
            audioSourceID = -1;
        }
    }
    #endregion

    #region Health

    void UpdateHealth()
    {
        // The 0.01 margin absorbs float residue, so health left just above zero by repeated
        // subtraction still finishes.
        if (HealthPoints > 0.01f)
        {
            _controller.SetMouse(true);
            _crackHolder.UpdateCrack(HealthPoints);
            WeldParticle(true);
        }
        else
        {
            _controller.SetMouse(false);
            WeldParticle(false);

            //if its tutorial, just set tutorial false
            if (isTutorial)
            {
                // Tutorial mode ends here: the flag is cleared, the callback runs, then the crack
                // is disarmed.
                isTutorial = false;
                callBackTutorial.Invoke();

                SetFinished();
            }
            else
            {
                // Non-tutorial cracks are left armed here; disarming is up to the delegate's
                // owner.
                finishDelegate(ID);
            }
        }
    }
    #endregion

    #region Controll
    /// <summary>
    /// Hit-tests a screen point against the button's rect, taken as centred on its position with
    /// sizeDelta as size, and stores the result in bit pointId of the mask. Bounds are strict, so a
    /// point on an edge counts as outside; pointId must stay in 0 to 31, as C# masks int shift
    /// counts to five bits.
    /// </summary>
    public bool TestPointer(Vector3 pointer, int pointId)
    {
        bool checkResult = false;
        Vector2 halfSize = rtHolder.sizeDelta * 0.5f;

        if (rtHolder.position.x - halfSize.x < pointer.x)
        {
            if (rtHolder.position.x + halfSize.x > pointer.x)
            {
                if (rtHolder.position.y - halfSize.y < pointer.y)
                {
                    if (rtHolder.position.y + halfSize.y > pointer.y)
                    {
                        checkResult = true;
                    }
                }
            }
        }

        if (checkResult)
            _pointersOver |= (1 << pointId);
        else
            _pointersOver &= (~(1 << pointId));

        return checkResult;
    }

    #endregion

    #region Pointers
    public void OnPointerDown(PointerEventData eventData)
    {
        if (Application.isPlaying && GameController.VersaoTablet)
        {
            if (Active)
            {
                HealthPoints -= DamagePerClick;
                AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
                // Switched on first, so UpdateHealth turns it off again when the crack is finished.
                WeldParticle(true);
                UpdateHealth();
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Application.isPlaying && GameController.VersaoTablet)
        {
            if (Active)
            {
                // Releasing the press only stops the weld effect and cursor state; health is
                // unchanged.
                _controller.SetMouse(false);
                WeldParticle(false);
            }
        }
    }

    void WeldParticle(bool isOn)
    {
        _crackHolder.HealCrack(isOn);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Application.isPlaying)
        {
            if (Active)
            {
                _controller.SetMouse(false);

                // Clears the EventSystem selection if it is this button, so it does not stay
                // selected after the pointer leaves.
                if (EventSystem.current.currentSelectedGameObject == this.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Application.isPlaying)
        {
            if (Active)
            {
                _controller.SetMouse(false);
            }
        }
    }
    #endregion
}
