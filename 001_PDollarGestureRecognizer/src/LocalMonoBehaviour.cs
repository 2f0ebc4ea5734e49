/*
 * Base class that gives game scripts lazy access to the scene's managers. GameManager is a static
 * reference to the GameController, found by the GameController tag on first use unless
 * GameController.Awake has already assigned it. Every other property looks up its component among
 * GameManager's children on first read and caches it per instance. Some getters create the manager
 * as a new child of GameManager when none is found, while the rest return null when the component
 * is absent.
 */
using UnityEngine;

public class LocalMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static, so one reference is shared by every subclass. Unity's == null treats a destroyed
    /// GameController as null, so the next read searches again. If no object carries the tag,
    /// FindGameObjectWithTag returns null and the GetComponent call throws.
    /// </summary>
    public static GameController GameManager
    {
        get
        {
            if (gameManager == null)
            {
                gameManager = GameObject.FindGameObjectWithTag ("GameController").GetComponent <GameController> ();
            }
            return gameManager;
        }
        set
        {
            gameManager = value;
        }
    }
    static GameController gameManager;

    #region Controllers

    /// <summary>
    /// These caches are per instance, so each subclass object does its own first lookup. A null
    /// result is not cached, so a missing manager is searched for again on every read.
    /// </summary>
    MiniGameController miniGameManager;

    public MiniGameController MiniGameManager
    {
        get
        {
            if (miniGameManager == null)
            {
                miniGameManager = GameManager.GetComponentInChildren<MiniGameController> ();
            }
            return miniGameManager;
        }
        set
        {
            miniGameManager = value;
        }
    }
	TimeController timeManager;

    public TimeController TimeManager
    {
        get
        {
            // When no TimeController exists, one is created on a new child named TimeController
            // under GameManager, so callers get a manager without checking for null.
            if (timeManager == null)
            {
				timeManager = GameManager.GetComponentInChildren <TimeController> ();
				if (timeManager == null) {
					var gmTime = new GameObject ("TimeController");
					gmTime.transform.SetParent (GameManager.transform);
					timeManager = gmTime.AddComponent <TimeController> ();
				}
            }
            return timeManager;
        }
        set
        {
            timeManager = value;
        }
    }
	CanvasController canvasManager;

	public CanvasController CanvasManager
	{
		get
		{
			// Creates a CanvasController child in the same way as TimeManager.
			// GameController.Awake relies on this before calling Init.
			if (canvasManager == null)
            {
                canvasManager = GameManager.GetComponentInChildren<CanvasController>();
                if (canvasManager == null)
                {
                    GameObject gmCanvas = new GameObject("CanvasController");
                    gmCanvas.transform.SetParent(GameManager.transform);
                    canvasManager = gmCanvas.AddComponent<CanvasController>();
                }
			}
			return canvasManager;
		}
		set
		{
			canvasManager = value;
		}
	}
    PlayerMoviment playerMoviment;

    public PlayerMoviment PlayerMoviment
    {
        get
        {
            if (playerMoviment == null)
            {
                playerMoviment = GameManager.GetComponentInChildren<PlayerMoviment>();
            }
            return playerMoviment;
        }
        set
        {
            playerMoviment = value;
        }
    }
    AudioEffectsController audioEffectsManager;

    public AudioEffectsController AudioEffectsManager
    {
        get
        {
            if (audioEffectsManager == null)
            {
                audioEffectsManager = GameManager.GetComponentInChildren<AudioEffectsController>();
            }
            return audioEffectsManager;
        }
        set
        {
            audioEffectsManager = value;
        }
    }
    BackgroundAudioController backgroundAudioManager;

    public BackgroundAudioController BackgroundAudioManager
    {
        get
        {
            if (backgroundAudioManager == null)
            {
                backgroundAudioManager = GameManager.GetComponentInChildren<BackgroundAudioController>();
            }
            return backgroundAudioManager;
        }
        set
        {
            backgroundAudioManager = value;
        }
    }
    AudioController audioManager;

    public AudioController AudioManager
    {
        get
        {
            if (audioManager == null)
            {
                audioManager = GameManager.GetComponentInChildren<AudioController>();
            }
            return audioManager;
        }
        set
        {
            audioManager = value;
        }
    }
    MenuController menuManager;

    public MenuController MenuManager
    {
        get
        {
            if (menuManager == null)
            {
                menuManager = GameManager.GetComponentInChildren<MenuController>();
            }
            return menuManager;
        }
        set
        {
            menuManager = value;
        }
    }
    WaterController waterManager;

    public WaterController WaterManager
    {
        get
        {
            if (waterManager == null)
            {
                waterManager = GameManager.GetComponentInChildren<WaterController>();
            }
            return waterManager;
        }
        set
        {
            waterManager = value;
        }
    }
    UserController userManager;

	public UserController UserManager
	{
		// Falls back to V_Lib's GameObjectExtensions.New to create a child named User Controller
		// under GameManager.
		get
		{
			if (userManager == null)
			{
				userManager = GameManager.GetComponentInChildren<UserController> ();
				if (userManager == null) {
					userManager = V_Lib.GameObjectExtensions.New <UserController> ("User Controller", GameManager.transform);
				}
			}
			return userManager;
		}
		set
		{
			userManager = value;
		}
	}
	PopUpController popUpManager;

    /// <summary>
    /// Read-only, and created under GameManager when missing, like UserManager.
    /// </summary>
    public PopUpController PopUpManager
    {
        get
        {
            if (popUpManager == null)
            {
				popUpManager = GameManager.GetComponentInChildren <PopUpController> ();
				if (popUpManager == null) {
					popUpManager = V_Lib.GameObjectExtensions.New <PopUpController> ("PopUp Controller", GameManager.transform);
				}
            }
            return popUpManager;
        }
    }
    CameraController cameraManager;

    /// <summary>
    /// Read-only and never created, so it is null when no CameraController is a child of
    /// GameManager.
    /// </summary>
    public CameraController CameraManager
    {
        get
        {
            if (cameraManager == null)
            {
                cameraManager = GameManager.GetComponentInChildren<CameraController>();
            }
            return cameraManager;
        }
    }
    KinectController kinectManager;

    /// <summary>
    /// A KinectController is created only when none exists and GameController.VersaoTablet is
    /// false. In the tablet version this stays null unless one is already a child of GameManager.
    /// </summary>
    public KinectController KinectManager
	{
		get
		{
			if (kinectManager == null)
			{
				kinectManager = GameManager.GetComponentInChildren <KinectController> ();
				if (kinectManager == null && !GameController.VersaoTablet) {
					kinectManager = V_Lib.GameObjectExtensions.New <KinectController> ("Kinect Controller", GameManager.transform);
				}
			}
			return kinectManager;
		}
    }
    GuideController guideManager;

    /// <summary>
    /// Null in scenes without a GuideController child. GameController.Start uses that case to start
    /// the mini-game without the guide.
    /// </summary>
    public GuideController GuideManager
    {
        get
        {
            if (guideManager == null)
            {
                guideManager = GameManager.GetComponentInChildren<GuideController>();
            }
            return guideManager;
        }
    }
    DialogueInterface dialogueInterface;

    /// <summary>
    /// Searched in CanvasManager.DefaultCanvas including inactive children, so it is found even
    /// while the dialogue items are hidden.
    /// </summary>
    public DialogueInterface DialogueInterface
    {
        get
        {
            if (dialogueInterface == null)
            {
                dialogueInterface = CanvasManager.DefaultCanvas.GetComponentInChildren<DialogueInterface>(true);
            }
            return dialogueInterface;
        }
    }
    #endregion
}
