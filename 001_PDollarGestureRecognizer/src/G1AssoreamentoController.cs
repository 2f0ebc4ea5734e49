/*
 * Runs a gesture-drawing minigame set out as a horizontal row of areas, each holding trash items
 * with scene gestures to draw. LoadGame picks the tablet or Kinect level list, loads the prefab
 * pools and instantiates the areas of every stage side by side, and StartGame then shows the first
 * trash. Drawing input is passed to the gestures holder, and Finish asks it to recognise the
 * current gesture. Correct answers step through gestures, trash and areas, and the camera pans
 * between areas while the painter is blocked until the pan completes. When the timer runs out,
 * health drops, and at zero the game ends; in free mode, areas and terrain keep being appended
 * ahead of the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class G1AssoreamentoController : MiniGameController
{
    [Header("Levels Config")]
    public List<G1AssoreamentoConfig> kinectLevelsConfig;
    public List<G1AssoreamentoConfig> mobileLevelsConfig;
    public G1AssoreamentoConfig CurrentLevelConfigs { get { return GameController.VersaoTablet ? mobileLevelsConfig[GameController.CurrentMiniGameLevel] : kinectLevelsConfig[GameController.CurrentMiniGameLevel]; } }
    /// <summary>
    /// In debug the single debug config replaces the per-stage entry; otherwise the entry is chosen
    /// by levelStage, so every property below follows whichever stage levelStage points at.
    /// </summary>
    public G1AssoreamentoLevelConfig CurrentLevelConfig { get { return debug.isDebugging ? debug.Config : CurrentLevelConfigs.Config[levelStage]; } }
    public int TrashesPerArea { get { return CurrentLevelConfig.TrashesPerArea; } }
    public int GesturesPerTrash { get { return CurrentLevelConfig.GesturesPerTrash; } }
    /// <summary>
    /// Counts areas across all stages; for example, stages with 2 and 3 areas give 5.
    /// </summary>
    public int AreasCount { get { return debug.isDebugging ? debug.Config.Areas : CurrentLevelConfigs.Config.Select(x => x.Areas).Sum(); } }
    public int Areas { get { return CurrentLevelConfig.Areas; } }
    public float TimeToFinishDraw { get { return CurrentLevelConfig.TimeToFinishDraw; } }
    public List<GestureType> GestureTypes { get { return debug.isDebugging ? (debug.Config.GestureTypes.Count == 0 ? CurrentLevelConfig.GestureTypes : debug.Config.GestureTypes) : CurrentLevelConfig.GestureTypes; } }

    [Header("Debug Config")]
    public DebugConfig debug;
    [Header("Areas")]
    public Transform areaHolderParent;
    public float areaDistance;

    List<AssoreamentoAreaHolder> _areaHolders;
    AssoreamentoAreaHolder areaPrefab;
    AssoreamentoPainter _painter;
    GesturesHolder _gesturesHolder;
    /// <summary>
    /// Ratio of scene canvas size to screen pixels, set in LoadGame; for example, a canvas 1920
    /// wide on a 960-pixel screen gives 1 / (960 / 1920) = 2.
    /// </summary>
    public float wFactor { get; private set; }
    public float hFactor { get; private set; }
    /// <summary>
    /// The arrays keep every loaded prefab, while the lists are draw pools that AddItem empties and
    /// then refills from the arrays.
    /// </summary>
    GameObject[] _groundNatureRefs, _groundTrashRefs, _waterTrashRefs;
    List<GameObject> groundNatureList, groundTrashList, waterTrashList;
    [Header("Trashes")]
    [Range(0, .5f)]
    public float damagePerSecond = 0.1f;
    [Header("Scene Gesture")]
    public AssoreamentoTimer timer;
    public RectTransform sceneGesturesParent;
    public GameObject handsParent;
    Transitioner _cameraTransitioner;
    int _currentAreaID;
    /// <summary>
    /// Reset to false each time the timer starts for a trash; NextGesture restarts the timer only
    /// while it is true.
    /// </summary>
    internal bool gestureGroupComplete;
    AssoreamentoRaycaster _kinectHands;
    public override void LoadGame()
    {
        currentGameID = 0;

        if (GameController.VersaoTablet)
        {
            handsParent.SetActive(true);
        }

        // Painter, gestures holder, area prefab and pools are set up before the areas are built,
        // since LoadAreas draws from the pools and passes gestureItens to each area.
        base.LoadControllers();
        _painter = GetComponentInChildren<AssoreamentoPainter>();
        _painter.Init(CanvasManager.GameCanvas.transform, false);
        _gesturesHolder = GetComponentInChildren<GesturesHolder>();
        _gesturesHolder.Init();
        areaPrefab = Resources.Load("ArtsContents/MiniGames/G1 - Assoreamento/Prefabs/PRF_AreaHolder", typeof(AssoreamentoAreaHolder)) as AssoreamentoAreaHolder;

        _groundNatureRefs = Resources.LoadAll<GameObject>("ArtsContents/MiniGames/G1 - Assoreamento/Prefabs/Nature/Ground");
        _groundTrashRefs = Resources.LoadAll<GameObject>("ArtsContents/MiniGames/G1 - Assoreamento/Prefabs/Trash/Ground");
        _waterTrashRefs = Resources.LoadAll<GameObject>("ArtsContents/MiniGames/G1 - Assoreamento/Prefabs/Trash/Water");
        groundNatureList = _groundNatureRefs.ToList();
        groundTrashList = _groundTrashRefs.ToList();
        waterTrashList = _waterTrashRefs.ToList();

        RectTransform _sceneRectTransform = CanvasManager.SceneCanvas.RectTransform;
        wFactor = 1 / (Screen.width / _sceneRectTransform.sizeDelta.x);
        hFactor = 1 / (Screen.height / _sceneRectTransform.sizeDelta.y);

        _cameraTransitioner = Camera.main.GetComponent<Transitioner>();
        // Once a camera pan finishes, the next trash is shown and drawing is unblocked, which ends
        // the block set in NextGroup.
        _cameraTransitioner.onCompleteAll += NextTrash;
        _cameraTransitioner.onCompleteAll += _painter.Unblock;

        _kinectHands = GetComponentInChildren<AssoreamentoRaycaster>();
        _kinectHands.Init();

        score = new ScoreManager(new ScoreConfig(4.2f, 5f, 70f, 90f, false), this);

        // LoadAreas overwrites levelStage, so after the loop below it holds the last stage index;
        // NextGroup resets it from the area it moves to.
        timer.SetTimer(TimeToFinishDraw);
        timer.onTimerFinish += TakeDamage;

        levelStage = 0;
        _areaHolders = new List<AssoreamentoAreaHolder>();
        if (debug.isDebugging)
        {
            debug.Image.gameObject.SetActive(true);
            LoadAreas(0, 0);
        }
        else
        {
            // index carries across stages so areas sit one after another; stages with 2 and 3
            // areas give indices 0–1 and then 2–4.
            int index = 0;
            for (int i = 0; i < CurrentLevelConfigs.Config.Count(); i++)
            {
                index = LoadAreas(i, index);
            }
        }

    }

    /// <summary>
    /// Builds Areas holders for the given stage, starting at index, and returns the next free
    /// index. The caller must pass index equal to _areaHolders.Count, because each holder is added
    /// and then read back at index.
    /// </summary>
    int LoadAreas(int levelStage, int index)
    {
        this.levelStage = levelStage;
        for (int i = 0; i < Areas; i++)
        {
            _areaHolders.Add(Instantiate(areaPrefab, areaHolderParent, true));
            // Each area sits areaDistance further right; index 3 is placed at 3 × areaDistance.
            _areaHolders[index].transform.localPosition = Vector3.right * areaDistance * index;
            _areaHolders[index].Init(index, levelStage);
            for (int j = 0; j < _areaHolders[index].groundHolders.Length; j++)
            {
                // Every ground spot gets one random trash prefab and one random nature prefab,
                // while water spots get trash only.
                GameObject item = AddItem(_areaHolders[index].groundHolders[j], ref groundTrashList, ref _groundTrashRefs);
                GameObject nature = AddItem(_areaHolders[index].groundHolders[j], ref groundNatureList, ref _groundNatureRefs);
                _areaHolders[index].groundHolders[j].Init(item, nature);
            }
            for (int j = 0; j < _areaHolders[index].waterHolders.Length; j++)
            {
                GameObject item = AddItem(_areaHolders[index].waterHolders[j], ref waterTrashList, ref _waterTrashRefs);
                _areaHolders[index].waterHolders[j].Init(item, null);
            }

            _areaHolders[index].SetTrash(TrashesPerArea, GesturesPerTrash, _gesturesHolder.gestureItens, sceneGesturesParent);
            // Counts every area built so far, including those appended in free mode, and NextGroup
            // compares against it.
            areasInstanced++;
            index++;
        }
        return index;
    }

    public override void PauseGame(bool pause)
    {
    }

    public override void StopGame()
    {
    }

    public override void StartGame(int level = 1)
    {
        score.Start();
        NextTrash();
        WaterManager.Reload();
    }

    public void StartDraw(Vector2 position)
    {
        _gesturesHolder.StartRecording(position);
    }

    public void UpdateDraw(Vector2 position)
    {
        _gesturesHolder.UpdateRecording(position);
    }

    public void Finish()
    {
        // Ignored while paused or while the painter is blocked during a camera pan.
        if (TimeController.GamePaused || _painter.isBlocked) return;
        if (_currentAreaID < _areaHolders.Count)
        {
            try
            {
                // A null result gives no verdict and changes nothing; true advances and scores,
                // false only plays the error sound.
                bool? success = _gesturesHolder.Recognize(_areaHolders[_currentAreaID].CurrentSceneGesture.CurrentGesture);
                if (success != null)
                {
                    FinishGesture(success.Value);
                    if (success.Value)
                        score.Scored();
                }
            }
            catch (Exception e)
            {
                // Any exception from recognition or advancing is printed and not rethrown.
                print(e.Message);
            }
        }
    }

    /// <summary>
    /// Moves to the next area and returns false only when a non-free game has run out of areas,
    /// after which the end dialogue loads instead of a pan. Otherwise it blocks the painter and
    /// pans the camera to the area's x, and the pan's completion calls NextTrash.
    /// </summary>
    bool NextGroup()
    {
        _currentAreaID++;
        if (GameManager.IsFreeMiniGame)
        {
            int next = _currentAreaID + 1;
            // Keeps one area ahead: with 5 built and _currentAreaID now 4, next is 5, so a further
            // round of stage-0 areas is appended at index 5.
            if (next >= areasInstanced)
            {
                LoadAreas(0, _areaHolders.Count);
                UpdateAreas();
                UpdateTerras();
            }
        }
        else if (_currentAreaID >= _areaHolders.Count)
        {
            _painter.Block();
            _painter.ClearBoard();
            GuideManager.LoadEndDialogue();
            return false;
        }
        // The timer duration is reset only when the new area belongs to a different stage.
        if (_areaHolders[_currentAreaID].levelStage != levelStage)
        {
            levelStage = _areaHolders[_currentAreaID].levelStage;
            timer.ResetTimer(TimeToFinishDraw);
        }
        _painter.Block();
        Vector3 cPos = _cameraTransitioner.transform.position;
        cPos.x = _areaHolders[_currentAreaID].transform.position.x;
        _cameraTransitioner.isOpen = false;
        _cameraTransitioner.position.finalState = cPos;
        _cameraTransitioner.Play();
        AudioManager.PlayOneShot(AudioEvent.G1_AreaFineshed);
        return true;
    }
    void UpdateAreas()
    {
        // Hides the five areas that end three behind the current one; at _currentAreaID 10 that is
        // indices 3 to 7, and negative indices are skipped.
        int current = _currentAreaID - 2;
        int toDeActivate = current - 5;
        for (int i = toDeActivate; i < current; i++)
        {
            if(i >= 0)
                _areaHolders[i].gameObject.SetActive(false);
        }
    }
    void UpdateTerras()
    {
        // Hides the terrain at actualTerra − 1. From the second call on, it adds a copy
        // terraDistanceX right of terrasList[actualTerra], so the inspector list must already
        // contain that index, for example three entries on the second call.
        terrasList[actualTerra - 1].SetActive(false);

        if (actualTerra >= 2)
        {
            GameObject go = Instantiate(terraPrefab, terrasParent.transform, true);
            go.transform.position = terrasList[actualTerra].transform.position + new Vector3(terraDistanceX, 0);
            terrasList.Add(go);
        }
        WaterManager.Reload();
        actualTerra++;
    }

    float terraDistanceX = 127.5f;
    int actualTerra = 1;
    int areasInstanced = 0;

    [Header("Terras References")]
    public GameObject terrasParent;
    public GameObject terraPrefab;
    public List<GameObject> terrasList;
   


    void NextTrash()
    {
        // When the area has another trash, the timer is started just above that trash's gesture
        // rect, its anchored position raised by its own height.
        if (_areaHolders[_currentAreaID].NextTrash())
        {
            AssoreamentoSceneGesturesHolder holder = _areaHolders[_currentAreaID].CurrentSceneGesture;
            timer.StartTimer(holder.RectTransform.anchoredPosition + Vector2.up * holder.RectTransform.sizeDelta.y, holder.Gestures);
            gestureGroupComplete = false;
        }
    }

    void NextGesture()
    {
        // While the area still has gestures, the timer restarts only once the current group is
        // complete. When it has none, the timer is hidden and play moves to the next area.
        if (_areaHolders[_currentAreaID].NextGesture())
        {
            if (gestureGroupComplete)
            {
                AssoreamentoSceneGesturesHolder holder = _areaHolders[_currentAreaID].CurrentSceneGesture;
                timer.StartTimer(holder.RectTransform.anchoredPosition + Vector2.up * holder.RectTransform.sizeDelta.y, holder.Gestures);
                gestureGroupComplete = false;
            }
        }
        else
        {
            timer.gameObject.SetActive(false);
            NextGroup();
        }
    }

    void FinishGesture(bool correct)
    {
        if (correct)
        {
            AudioManager.PlayOneShot(AudioEvent.G1_Success);
            NextGesture();
        }
        else AudioManager.PlayOneShot(AudioEvent.G1_Error);
    }

    /// <summary>
    /// Runs each time the timer finishes and passes damagePerSecond to the base TakeDamage. At zero
    /// health it blocks and clears drawing, opens game over, hides the timer and current gesture,
    /// and disables this component.
    /// </summary>
    void TakeDamage()
    {
        base.TakeDamage(damagePerSecond);
        if (Health <= 0)
        {
            _painter.Block();
            _painter.ClearBoard();
            OnEndGame();
            CanvasManager.gameOver.Open();
            timer.gameObject.SetActive(false);
            _areaHolders[_currentAreaID].CurrentSceneGesture.gameObject.SetActive(false);
            enabled = false;
        }
    }

    /// <summary>
    /// Draws a random prefab without replacement; when the pool is empty it is rebuilt from the
    /// backup array, so with 3 prefabs each appears once, in random order, before any repeat. The
    /// list is passed by ref so the rebuilt pool replaces the caller's field.
    /// </summary>
    GameObject AddItem(AssoreamentoAreaSpotHolder holder, ref List<GameObject> list, ref GameObject[] backupArray)
    {
        if (list.Count < 1)
        {
            list = backupArray.ToList();
        }
        int rand = UnityEngine.Random.Range(0, list.Count);
        GameObject item = Instantiate(list[rand], holder.transform);
        item.transform.localPosition = Vector3.zero;
        list.RemoveAt(rand);
        return item;
    }

    /// <summary>
    /// When isDebugging is set, LoadGame shows Image and builds areas for Config alone, and the
    /// config properties read Config instead of the level list.
    /// </summary>
    [Serializable]
    public class DebugConfig
    {
        public bool isDebugging;
        public Image Image;
        public G1AssoreamentoLevelConfig Config;
    }
}
