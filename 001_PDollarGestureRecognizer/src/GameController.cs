/*
 * Acts as the scene's central controller. In Awake it registers itself as the shared GameManager,
 * looks up two star sprites from the menu sprite sheet and initialises the other managers in a
 * fixed order. In Start it either hands control to the guide or starts the mini-game at once. The
 * current mini-game id and level are kept in static properties, so a newly loaded scene reads the
 * values set before the load. Every scene change goes through LoadingScene, which shows the
 * loading screen and runs the LoadNewScene coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using V_Lib;

public class GameController : LocalMonoBehaviour
{
    #region Variables

    #region Constants
    public const float PerformanceToAdvance = 0.6f;

    /// <summary>
    /// MiniGameSceneNames and MiniGameNames are both indexed by CurrentMiniGameId, so entry i of
    /// each must describe the same mini-game. An id outside 0..5 makes CurrentMiniGameScene and
    /// CurrentMiniGameName throw IndexOutOfRangeException.
    /// </summary>
    public static readonly string[] MiniGameSceneNames = { "SCN_G1_Assoreamento", "SCN_G2_DepositosQuimicos", "SCN_G3_DejetosSolidos",
    "SCN_G4_SistemaDeTratamento", "SCN_G5_FontesDePoluicao", "SCN_G6_TratamentoBiologico" };

    public static readonly string[] MiniGameNames = { "Assoreamento", "Depósitos Químicos", "Dejetos Sólidos", "Sistemas De Tratamento", "Fontes De Poluição", "Tratamento Biológico" };

    public static readonly string MenuSceneName = "SCN_Menu";
    #endregion

    #region Static Properties
    /// <summary>
    /// GuideController sets this to true in Init and back to false in StartGame.
    /// </summary>
    public static bool IsOnDialoge;

    /// <summary>
    /// Built from Application.dataPath on every read, with a trailing slash so a file name can be
    /// appended directly.
    /// </summary>
    public static string DataPath
    {
        get { return Application.dataPath + "/Data/"; }
    }
    /// <summary>
    /// Static with a private setter, so these change only through SetMiniGame and SetMiniGameLevel.
    /// The values stay set across scene loads, so the next scene's controllers read the id and
    /// level chosen here.
    /// </summary>
    public static int CurrentMiniGameId { get; private set; }
    public static int CurrentMiniGameLevel { get; private set; }

    public string CurrentMiniGameScene
    {
        get { return MiniGameSceneNames[CurrentMiniGameId]; }
    }
    public string CurrentMiniGameName
    {
        get { return MiniGameNames[CurrentMiniGameId]; }
    }
    #endregion

    #region Specification to change Versions - Tablet or Desktop

    /// <summary>
    /// Set in Awake before UserManager and KinectManager are initialised.
    /// LocalMonoBehaviour.KinectManager only creates a KinectController when this is false.
    /// </summary>
    public static bool VersaoTablet { get; private set; }

    #endregion

    #region Sprites
    /// <summary>
    /// Matched by exact sprite name with FirstOrDefault, so either one stays null if the sheet has
    /// no sprite of that name.
    /// </summary>
    internal Sprite starON;
    internal Sprite starOFF;
    #endregion

    #region Location

    /// <summary>
    /// True from level 2 on, so level 3 counts both as the last level and as free (IsFreeMiniGame).
    /// </summary>
    public bool IsLastMiniGame
    {
        get { return CurrentMiniGameLevel >= 2; }
    }

    public bool IsFreeMiniGame
    {
        get { return CurrentMiniGameLevel > 2; }
    }

    #endregion

    public bool ForceKinect;

    #endregion

    /// <summary>
    /// The order matters. GameManager is assigned first, so the lazy manager getters resolve
    /// against this object instead of searching by tag. VersaoTablet must be set before the Kinect
    /// branch, because KinectManager's getter reads it. Each manager is initialised only when its
    /// getter returns one, and the TimeManager and CanvasManager getters create their manager when
    /// it is missing.
    /// </summary>
    void Awake()
    {
        tag = "GameController";
        name = "Game Controller";

        GameManager = this;

        //Carrega Sprites
        Sprite[] sprites = Resources.LoadAll<Sprite>("ArtsContents/Misc/Textures/Menus/TEX_Menu_Spritesheet");

        starOFF = sprites.FirstOrDefault(x => x.name == "TEX_Menu_Icone_Estrela_1");
        starON = sprites.FirstOrDefault(x => x.name == "TEX_Menu_Icone_Estrela_2");

        if (TimeManager)
        {
            TimeManager.Init();
            TimeManager.SetPause(false, true);
        }

        if (CameraManager)
        {
            CameraManager.Init();
        }

        if (CanvasManager)
        {
            CanvasManager.Init();
        }

        if (PopUpManager)
        {
            PopUpManager.Init();
        }

        // The scene's flag chooses the version: the Kinect one only when ForceKinect is set.
        VersaoTablet = !ForceKinect;

        if (UserManager)
        {
            UserManager.Init();
        }

        if (!VersaoTablet)
        {
            if (KinectManager)
            {
                KinectManager.Init();
            }
        }

        if (MenuManager)
        {
            MenuManager.Init();
        }
    }

    /// <summary>
    /// Start runs after every Awake, so all managers are already initialised here. When a
    /// GuideController exists, the guide decides when play begins. Without one, the mini-game
    /// starts at once, the default interface is shown and the dialogue items are hidden.
    /// </summary>
    void Start()
    {
        if (MiniGameManager)
        {
            MiniGameManager.LoadGame();
        }

        if (GuideManager)
        {
            GuideManager.Init();
        }
        else
        {
            if (MiniGameManager)
            {
                MiniGameManager.StartGame(1);
                CanvasManager.SetActiveDefaultInterface(true);
                DialogueInterface.SetItensActive(false);
            }
        }
    }

    void Update()
    {
        // Tab moves UI focus to the selectable below the current one, using Unity's navigation.
        // Nothing happens when nothing is selected or there is no neighbour below.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            Selectable selectable = selected ? selected.GetComponent<Selectable>() : null;

            if (selectable && selectable.FindSelectableOnDown())
                EventSystem.current.SetSelectedGameObject(selectable.FindSelectableOnDown().gameObject);
        }

        // F1 to F4 load levels 0 to 3 of the current mini-game directly. This only works in scenes
        // that have a MiniGameController.
        if (MiniGameManager)
        {
            if (Input.GetKeyDown(KeyCode.F1))
            {
                SetMiniGameLevel(0);
            }
            if (Input.GetKeyDown(KeyCode.F2))
            {
                SetMiniGameLevel(1);
            }
            if (Input.GetKeyDown(KeyCode.F3))
            {
                SetMiniGameLevel(2);
            }
            if (Input.GetKeyDown(KeyCode.F4))
            {
                SetMiniGameLevel(3);
            }
        }
    }

    public void SetMiniGame(int miniGame)
    {
        CurrentMiniGameId = miniGame;
    }

    /// <summary>
    /// The mini-game id picks LAST_SCENE_LOADED, the scene that is loaded; any other value falls
    /// back to the first.
    /// </summary>
    public void SetMiniGameLevel(int level)
    {
        CurrentMiniGameLevel = level;

        // MenuController.Init reads LAST_SCENE_LOADED when the menu next loads, and any mini-game
        // scene makes it open level selection.
        switch (CurrentMiniGameId)
        {
            case 0:
                MenuController.LAST_SCENE_LOADED = ScenesName.SCN_G1_Assoreamento;
                break;
            case 1:
                MenuController.LAST_SCENE_LOADED = ScenesName.SCN_G2_DepositosQuimicos;
                break;
            case 2:
                MenuController.LAST_SCENE_LOADED = ScenesName.SCN_G3_DejetosSolidos;
                break;
            case 3:
                MenuController.LAST_SCENE_LOADED = ScenesName.SCN_G4_SistemaDeTratamento;
                break;
            case 4:
                MenuController.LAST_SCENE_LOADED = ScenesName.SCN_G5_FontesDePoluicao;
                break;
            case 5:
                MenuController.LAST_SCENE_LOADED = ScenesName.SCN_G6_TratamentoBiologico;
                break;
            default:
                MenuController.LAST_SCENE_LOADED = ScenesName.SCN_G1_Assoreamento;
                break;
        }

        // The scene name comes from MiniGameSceneNames indexed by CurrentMiniGameId. For example,
        // id 2 at level 1 loads SCN_G3_DejetosSolidos, and that scene reads CurrentMiniGameLevel
        // 1.
        LoadingScene(CurrentMiniGameScene);
    }

    public void OpenMenu()
    {
        LoadingScene(MenuSceneName);
    }

    /// <summary>
    /// The menu goes through OpenMenu so it uses MenuSceneName. Every other value relies on the
    /// enum member's name matching a scene name exactly.
    /// </summary>
    public void OpenScene(ScenesName scene)
    {
        switch (scene)
        {
            case ScenesName.SCN_Menu:
                OpenMenu();
                break;
            default:
                LoadingScene(scene.ToString());
                break;
        }
    }

    /// <summary>
    /// Shows the loading screen first, so it is visible for the whole delay and load.
    /// </summary>
    private void LoadingScene(string name)
    {
        CanvasManager.loading.Show();
        StartCoroutine(LoadNewScene(name));
    }

    /// <summary>
    /// WaitForSeconds follows Time.timeScale, so the 5-second hold is measured in scaled time.
    /// After the hold, the scene loads asynchronously and the coroutine yields once per frame until
    /// isDone.
    /// </summary>
    private IEnumerator LoadNewScene(string name)
    {
        yield return new WaitForSeconds(5.0f);

        AsyncOperation async = SceneManager.LoadSceneAsync(name);

        while (!async.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Reloads the current mini-game at the next level. For example, level 1 becomes 2, and
    /// IsLastMiniGame then reads true.
    /// </summary>
    public void LoadNextLevel()
    {
        SetMiniGameLevel(CurrentMiniGameLevel + 1);
    }

    /// <summary>
    /// Reloads the active scene by its name, without changing the mini-game id or level.
    /// </summary>
    public void ReloadScene()
    {
        LoadingScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Saves only when a user is logged in, as reported by the static UserController.Current.
    /// </summary>
    void OnApplicationQuit()
    {
        if (UserController.Current != null)
        {
            UserManager.SaveData(UserController.Current);
        }
    }
}
