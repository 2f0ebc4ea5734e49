/*
 * Lets the player restore the controller's health by sweeping a pointer sideways across this area.
 * On the Kinect build, FixedUpdate decides whether the tracked hand is inside with a UI raycast
 * through the controller's _kinectHands. On the tablet build, OnPointerEnter and OnPointerExit set
 * this for touches. While the pointer is inside, Update turns horizontal movement into TakeDamage
 * calls with a negative amount, except in tutorial mode, and moves the particle to follow.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using V_Lib;

public class DepoQuiHeal : LocalMonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    #region Properties
    /// <summary>
    /// Screen position read from the Kinect hand follower on that build, otherwise from the mouse
    /// or touch position.
    /// </summary>
    public Vector3 MousePosition { get { return !GameController.VersaoTablet ? _controller._kinectHands.follower.MousePositionScreen : UnityEngine.Input.mousePosition; } }
    #endregion

    #region Variables

    /// <summary>
    /// Health gained per full screen width of movement; each applied step is scaled by the fraction
    /// moved.
    /// </summary>
    [Range(0f, 0.1f)]
    public float gainPerBar;
    public ParticleSystem particleMoving;
    public SimpleMovimentTester[] simpleMovimentTester;
    private int audioSourceID = -1;

    private bool _pointerIn;
    private bool _isEnabled;
    private bool _isTutorial;
    private System.Action _onHealCallBack;
    /// <summary>
    /// Screen x at which the last step was applied, or where the pointer entered.
    /// </summary>
    private float _prevValue;

    Vector3 _initialPosParticleMoving;
    #endregion

    #region Inits
    G2DepoQuiController _controller;
    #endregion

    #region Monobehaviour

    private void Awake()
    {
        _controller = (G2DepoQuiController)MiniGameManager;
        _initialPosParticleMoving = particleMoving.transform.localPosition;
    }

    private void FixedUpdate()
    {
        if(_isEnabled && !GameController.VersaoTablet)
        {
            bool wasIn = _pointerIn;
            _pointerIn = _controller._kinectHands.RaycastHealPosition(MousePosition, gameObject.name);
            if (_pointerIn)
            {
                // Seeded on entry, as on the tablet, so the first frame does not count as a jump.
                if (!wasIn)
                    _prevValue = MousePosition.x;
                if (particleMoving.isStopped)
                    particleMoving.Play();
            }
            else
            {
                if (particleMoving.isPlaying)
                    particleMoving.Stop();
            }
        }
    }

    private void Update()
    {
        if (_pointerIn)
        {
            float value = MousePosition.x;
            float delta = 0;

            if (value > _prevValue)
            {
                delta = value - _prevValue;
            }
            else
            {
                delta = _prevValue - value;
            }

            // Movement is measured as a fraction of screen width and applied only past 5%, so
            // small moves accumulate until they cross it. On a 1920-wide screen, moving from x 100
            // to 220 gives 120 / 1920 = 0.0625; with gainPerBar 0.1 the controller takes -0.00625
            // and _prevValue becomes 220.
            delta = delta / Screen.width;

            if (delta > 0.05f)
            {
                if (_isEnabled)
                {
                    // Tutorial mode still advances _prevValue but changes no health.
                    if (!_isTutorial) _controller.TakeDamage(-gainPerBar * delta);
                }


                _prevValue = value;
            }

            // The particle moves 10 units across the full screen width, centred: mid-screen gives
            // no offset, the right edge +5.
            particleMoving.transform.localPosition = _initialPosParticleMoving + Vector3.right * 10f * (value / Screen.width - 0.5f);
        }
        
    }
    #endregion

    #region Controll

    public void SetState(bool enabled, bool isTutorial, System.Action onHealCallBack = null)
    {
        _isEnabled = enabled;
        _isTutorial = isTutorial;
        _onHealCallBack = onHealCallBack;

        // On the tablet, a touch already inside gets its particle switched to the new state at
        // once; on Kinect, FixedUpdate handles it.
        if (GameController.VersaoTablet && _pointerIn)
        {
            if(_isEnabled)
            {
                particleMoving.Play();
                
            }
            else
                particleMoving.Stop();
        }
    }
    #endregion

    #region Pointers

    /// <summary>
    /// Pointer is over object
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Counts only while a touch is down, so a hovering mouse does not start healing.
        if(GameController.VersaoTablet && UnityEngine.Input.touchCount > 0)
        {
            _pointerIn = true;
            _prevValue = UnityEngine.Input.mousePosition.x;

            if (_isEnabled)
            {
                particleMoving.Play();
                audioSourceID = AudioManager.PlayLoop(AudioEvent.G2_RecoveringLife);
            }
        }
    }

    /// <summary>
    /// Pointer is out of the object
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        if(GameController.VersaoTablet)
        {
            _pointerIn = false;

            // In tutorial mode, leaving the area reports the step through the callback.
            if (_isTutorial && _onHealCallBack != null)
            {
                _onHealCallBack();
            }

            if (audioSourceID > -1)
            {
                AudioManager.Stop(audioSourceID);
                audioSourceID = -1;
            }

            if (particleMoving)
                particleMoving.Stop();
        }
    }
    #endregion
}
