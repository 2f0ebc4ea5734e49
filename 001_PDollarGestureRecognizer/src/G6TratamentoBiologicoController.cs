/*
 * Runs a tank-cleaning mini-game laid out as a grid of division holders, with a row of plant
 * holders in the HUD and solid waste that crosses the area along lanes. LoadGame loads the
 * prefabs, and InstanciarFase builds the divisions, lanes, plants and solid pool once. StartGame
 * unlocks them and sets the stage counters. Each frame, Update drains health for every dirty
 * division and, on their timers, makes new dirty spots and launches solids up to the per-stage
 * caps. The public SpotCleared and SolidDestroyed lower the counters, and VerifyEndStage advances
 * the stage once all reach zero, ending after stage 2.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class G6TratamentoBiologicoController : MiniGameController
{
    /// <summary>
    /// Debug config
    /// </summary>
    [Header("Debug Config")]
    public DebugConfig debug;
    /// <summary>
    /// When isDebugging is on, Config is used for every stage, Image is shown on load, and
    /// VerifyEndStage never advances the stage.
    /// </summary>
    [System.Serializable]
    public class DebugConfig
    {
        public bool isDebugging;
        public Image Image;

        public G6TratBioLevelConfig Config;
    }

    /// <summary>
    /// Level config
    /// </summary>
    [Header("Levels Config")]
    public List<G6TratBioConfig> mobileLevelsConfig;
    /// <summary>
    /// Both lists are indexed by GameController.CurrentMiniGameLevel; the tablet flag picks which
    /// one.
    /// </summary>
    public List<G6TratBioConfig> kinectLevelsConfig;

    /// <summary>
    /// Mobile
    /// </summary>
    [Header("Mobile Configs")]
    [Range(0f, 10f)]
    public float objectsSpeedMobile;
    [Range(0f, 0.05f)]
    public float damagePerLiquidDirtyPerSecondMobile;
    [Range(0f, 0.1f)]
    public float damagePerSolidDirtyPerCollisionMobile;
    public Vector3 divisionSizeMobile;
    public Vector3 spaceBetweenDivisionMobile;
    public Vector3 solidsScaleMobile;
    
    [Header("Kinect Configs")]
    [Range(0f, 10f)]
    public float objectsSpeedKinect;
    [Range(0f, 0.05f)]
    public float damagePerLiquidDirtyPerSecondKinect;
    [Range(0f, 0.1f)]
    public float damagePerSolidDirtyPerCollisionKinect;
    public Vector3 divisionSizeKinect;
    public Vector3 spaceBetweenDivisionKinect;
    public Vector3 solidsScaleKinect;

    /// <summary>
    /// Others
    /// </summary>
    [Header("Others")]
    public Transform trnObjectHolder;
    public Transform trnArea;
    public Transform trnHUD;
    public TratBioHudHolder lixeira;


    /// <summary>
    /// A lane a solid can travel. CreateDivisions adds two per grid row at that row's Z: one at
    /// +_cameraSide marked inverted, one at -_cameraSide. ID equals the lane's index in _areaLines,
    /// and ocuppied keeps NewSolid off a lane in use.
    /// </summary>
    public class AreaLines
    {
        public int ID;
        public bool ocuppied;
        public bool inverted;
        public Vector3 position;
    }
    private TratBioObjectHolder _prfObjHolder;
    private TratBioDejLiquido _prfDejetoLiquido;
    private TratBioDejSolido _prfDejetoSolido;
    private TratBioPlant _prfPlanta;
    internal List<AreaLines> _areaLines;
    /// <summary>
    /// _divHolders are the grid tanks that get dirty, and _hudHolders hold the plants;
    /// InstanciarFase builds both once.
    /// </summary>
    internal List<TratBioObjectHolder> _divHolders;
    internal List<TratBioPlant> _plantas;
    internal List<TratBioObjectHolder> _hudHolders;

    /// <summary>
    /// SetHolder replaces it; ReleaseHolder clears it only when given the same holder, so releasing
    /// an older holder leaves a newer one in place.
    /// </summary>
    public TratBioObjectHolder CurrentHolder { get; private set; }

    /// <summary>
    /// _spotsToClear counts dirty spots still to clear this stage, and _spotsDirty those dirty now.
    /// _solidsToGo counts solids still to launch, and _solidsActive those out on lanes.
    /// </summary>
    private int _spotsToClear;
    private int _spotsDirty;
    private int _solidsToGo;
    private int _solidsActive;
    private int _areasCleared;

    private float _timerDirty;
    private float _timerSolids;

    private float _cameraSide;
    private float _colunas;

    /// <summary>
    /// Width of the HUD span that CreatePlants spreads the plants over.
    /// </summary>
    private const float _hudAreaSize = 10f;

    private TratBioDejSolidoPool _solidObjPool;

    public TratBioDejRaycaster _kinectHands;

    #region Properties
    public G6TratBioConfig CurrentLevelConfigs
    {
        get
        {
            return GameController.VersaoTablet ? mobileLevelsConfig[GameController.CurrentMiniGameLevel] : kinectLevelsConfig[GameController.CurrentMiniGameLevel];
        }
    }
    public G6TratBioLevelConfig CurrentLevelConfig
    {
        get
        {
            // In debug the single debug.Config serves every stage; otherwise levelStage (0 to 2)
            // indexes the stage list.
            return debug.isDebugging ? debug.Config : CurrentLevelConfigs.Config[levelStage];
        }
    }
    public Vector3 DivisionSize
    {
        get
        {
            return GameController.VersaoTablet ? divisionSizeMobile : divisionSizeKinect;
        }
    }
    public Vector3 SpaceBetweenDivision
    {
        get
        {
            return GameController.VersaoTablet ? spaceBetweenDivisionMobile : spaceBetweenDivisionKinect;
        }
    }
    public Vector3 SolidsScale
    {
        get
        {
            return GameController.VersaoTablet ? solidsScaleMobile : solidsScaleKinect;
        }
    }
    public float ObjectsSpeed
    {
        get
        {
            return GameController.VersaoTablet ? objectsSpeedMobile : objectsSpeedKinect;
        }
    }
    public float DamagePerLiquidDirtyPerSecond
    {
        get
        {
            return GameController.VersaoTablet ? damagePerLiquidDirtyPerSecondMobile : damagePerLiquidDirtyPerSecondKinect;
        }
    }
    public float DamagePerSolidDirtyPerCollision
    {
        get
        {
            return GameController.VersaoTablet ? damagePerSolidDirtyPerCollisionMobile : damagePerSolidDirtyPerCollisionKinect;
        }
    }

    public int Column
    {
        get
        {
            return CurrentLevelConfig.Column;
        }
    }
    public int Row
    {
        get
        {
            return CurrentLevelConfig.Row;
        }
    }
    public int NumberOfDirty
    {
        get
        {
            return CurrentLevelConfig.NumberOfDirty;
        }
    }
    public int DirtyPerTime
    {
        get
        {
            return CurrentLevelConfig.DirtyPerTime;
        }
    }
    public float DelayBetweenDirty
    {
        get
        {
            return CurrentLevelConfig.DelayBetweenDirty;
        }
    }
    public int NumberOfPlants
    {
        get
        {
            return CurrentLevelConfig.NumberOfPlants;
        }
    }
    public float DelayBetweenSolids
    {
        get
        {
            return CurrentLevelConfig.DelayBetweenSolids;
        }
    }
    public int SolidsPerTime
    {
        get
        {
            return CurrentLevelConfig.SolidsPerTime;
        }
    }
    public int NumberOfSolids
    {
        get
        {
            return CurrentLevelConfig.NumberOfSolids;
        }
    }
    #endregion

    #region BaseMethods
    public override void LoadGame()
    {
        currentGameID = 5;

        LoadControllers();
        score = new ScoreManager(new ScoreConfig(10.2f, 6f, 50f, 70f, false), this);

        if (debug.isDebugging)
        {
            debug.Image.gameObject.SetActive(true);
        }

        // Each prefab loads by path; the as-cast yields null if the asset is missing or of another
        // type.
        _prfObjHolder = Resources.Load("ArtsContents/MiniGames/G6 - Tratamento Biologico/Prefab/PRF_G6_ObjHolder", typeof(TratBioObjectHolder)) as TratBioObjectHolder;
        _prfPlanta = Resources.Load("ArtsContents/MiniGames/G6 - Tratamento Biologico/Prefab/PRF_G6_Planta", typeof(TratBioPlant)) as TratBioPlant;
        _prfDejetoLiquido = Resources.Load("ArtsContents/MiniGames/G6 - Tratamento Biologico/Prefab/PRF_G6_DejetoLiquido", typeof(TratBioDejLiquido)) as TratBioDejLiquido;
        _prfDejetoSolido = Resources.Load("ArtsContents/MiniGames/G6 - Tratamento Biologico/Prefab/PRF_G6_DejetoSolido", typeof(TratBioDejSolido)) as TratBioDejSolido;

        // On Kinect, the raycaster among the children is the hand input and is set up here.
        if (!GameController.VersaoTablet)
        {
            _kinectHands = GetComponentInChildren<TratBioDejRaycaster>();
            _kinectHands.Init();
        }
        // The grid, lanes and plants are built here from the current stage's config;
        // NextLevelState does not rebuild them.
        InstanciarFase();
    }
    public override void StartGame(int level = 1)
    {
        _spotsToClear = NumberOfDirty;
        _solidsToGo = NumberOfSolids;
        // A tank the level-0 tutorial left dirty counts as the stage's first dirt.
        _spotsDirty = _divHolders.Count(x => x.isDirty);

        // Starts play by unblocking every grid and HUD holder and unlocking every plant, which
        // CreatePlants had locked.
        foreach (TratBioObjectHolder holder in _divHolders)
        {
            holder.isBlocked = false;
        }

        foreach (TratBioObjectHolder hudholder in _hudHolders)
        {
            hudholder.isBlocked = false;
        }

        foreach (TratBioPlant plant in _plantas)
        {
            plant.Lock(false);
        }

        if (!GameController.VersaoTablet)
        {
            _kinectHands.isTutorial = false;
        }


        score.Start();
    }

    public override void PauseGame(bool pause)
    {
    }
    public override void StopGame()
    {
    }
    /// <summary>
    /// Adds the game-over check to the base damage; deactivating this GameObject also stops Update.
    /// </summary>
    public override void TakeDamage(float dmg)
    {
        base.TakeDamage(dmg);

        if (Health <= 0)
        {
            OnEndGame();
            CanvasManager.gameOver.Open();
            gameObject.SetActive(false);
        }
    }

    #endregion

    #region PublicMethods
    void Update()
    {
        if(TimeController.GamePaused)
        {
            return;
        }

        // Liquid damage scales with the number of dirty tanks and frame time. For example, 0.02
        // per second with 3 dirty tanks over 0.5 s drains 0.03.
        if (_spotsDirty > 0)
        {
            TakeDamage(DamagePerLiquidDirtyPerSecond * _spotsDirty * TimeController.deltaTime);
        }

        // A new dirty spot comes after DelayBetweenDirty, but only while spots remain this stage
        // and fewer than DirtyPerTime are dirty. The timer pauses otherwise, and the firing frame
        // adds no time.
        if (_spotsToClear > 0 && _spotsDirty < DirtyPerTime)
        {
            if (_timerDirty < DelayBetweenDirty)
            {
                _timerDirty += TimeController.deltaTime;
            }
            else
            {
                _timerDirty = 0f;
                NewDirty();
            }
        }

        // Solids follow the same pattern: a launch every DelayBetweenSolids while some remain to
        // go and fewer than SolidsPerTime are out.
        if (_solidsToGo > 0 && _solidsActive < SolidsPerTime)
        {
            if (_timerSolids < DelayBetweenSolids)
            {
                _timerSolids += TimeController.deltaTime;
            }
            else
            {
                _timerSolids = 0f;
                NewSolid();
            }
        }
    }

    public void CollisionOccurred()
    {
        AudioManager.PlayOneShot(AudioEvent.G1_Error);
        TakeDamage(DamagePerSolidDirtyPerCollision);
    }

    public void SetHolder(TratBioObjectHolder holder)
    {
        CurrentHolder = holder;
    }
    public void ReleaseHolder(TratBioObjectHolder holder)
    {
        if (CurrentHolder == holder)
        {
            CurrentHolder = null;
        }
    }
    /// <summary>
    /// In free mode _spotsToClear never drops, so the stage cannot end, while _spotsDirty always
    /// drops. Once _spotsToClear reaches zero, every further clear also raises _areasCleared.
    /// </summary>
    public void SpotCleared()
    {
        if(!LocalMonoBehaviour.GameManager.IsFreeMiniGame)
            _spotsToClear--;

        _spotsDirty--;

        if (_spotsToClear <= 0)
        {
            _areasCleared++;
        }

        VerifyEndStage();
    }
    /// <summary>
    /// areaReleased must be a lane ID handed out by NewSolid; that lane becomes free for the next
    /// solid.
    /// </summary>
    public void SolidDestroyed(int areaReleased)
    {
        _areaLines.FirstOrDefault(x => x.ID == areaReleased).ocuppied = false;
        _solidsActive--;
        VerifyEndStage();
    }
    #endregion

    #region PrivateMethods
    private void InstanciarFase()
    {
        _divHolders = new List<TratBioObjectHolder>();
        _hudHolders = new List<TratBioObjectHolder>();
        _areaLines = new List<AreaLines>();
        _plantas = new List<TratBioPlant>();

        // View half-width plus 2. For example, an orthographic size of 5 at 16:9 gives 5 × 1.78 +
        // 2 ≈ 10.9, so lanes sit 2 units beyond it.
        _cameraSide = (Camera.main.orthographicSize * ((float)Screen.width / (float)Screen.height)) + 2f;

        CreateDivisions();
        CreatePlants();
        CreateSolidObjects();
    }

    /// <summary>
    /// All four counters must be zero or less; in debug the stage never advances.
    /// </summary>
    private void VerifyEndStage()
    {
        if (_spotsToClear <= 0 && _spotsDirty <= 0 && _solidsToGo <= 0 && _solidsActive <= 0 && !debug.isDebugging)
        {
            NextLevelState();
        }
    }

    /// <summary>
    /// Stages 0 to 2 exist. Moving past 2 loads the end dialogue; otherwise the spot and solid
    /// counters reload from the new stage's config.
    /// </summary>
    private void NextLevelState()
    {
        ++levelStage;

        if (levelStage > 2)
        {
            GuideManager.LoadEndDialogue();
        }
        else
        {
            _spotsToClear = NumberOfDirty;
            _solidsToGo = NumberOfSolids;
        }

    }
    /// <summary>
    /// Lays out Row rows in an offset pattern: even rows have one column fewer and shift right by
    /// half a spacing. For example, Column 4 and Row 3 give 3, 4 and 3 tanks, with IDs 0 to 9 in
    /// row order.
    /// </summary>
    private void CreateDivisions()
    {
        _colunas = Column;

        // Centres the grid. With an x spacing of 2 and 4 columns, x starts at -3; with a y spacing
        // of 2 and 3 rows, z starts at 2 and falls by 2 per row.
        Vector3 divHolderPos = new Vector3(SpaceBetweenDivision.x * _colunas * -0.5f + SpaceBetweenDivision.x * 0.5f, 0f, SpaceBetweenDivision.y * Row * 0.5f - SpaceBetweenDivision.y * 0.5f);

        float tmpX = divHolderPos.x;

        //divisões
        int divID = 0;
        for (int j = 0; j < Row; j++)
        {
            if (j % 2 == 0)
            {
                _colunas--;
                divHolderPos.x = tmpX + SpaceBetweenDivision.x * 0.5f;
            }
            else
            {
                divHolderPos.x = tmpX;
            }

            for (int i = 0; i < _colunas; i++)
            {
                TratBioObjectHolder obj = Instantiate(_prfObjHolder);
                obj.name = "#Div" + divID.ToString("00");
                obj.transform.SetParent(trnArea);
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = DivisionSize;
                obj.transform.localPosition = divHolderPos;

                TratBioDejLiquido dejeto = Instantiate(_prfDejetoLiquido);
                dejeto.name = _prfDejetoLiquido.name + " " + divID;
                dejeto.gameObject.SetParentAndZero( obj.transform);

                obj.Set(divID, dejeto);
                _divHolders.Add(obj);
                divID++;

                divHolderPos.x += SpaceBetweenDivision.x;
            }

            if (j % 2 == 0)
            {
                _colunas++;
            }
            // Each row adds two lanes at its Z, so there are twice as many lanes as rows, and each
            // lane's ID matches its list index.
            _areaLines.Add(new AreaLines() { ID = _areaLines.Count, position = new Vector3(_cameraSide, 0f, divHolderPos.z), inverted = true });
            _areaLines.Add(new AreaLines() { ID = _areaLines.Count, position = new Vector3(-_cameraSide, 0f, divHolderPos.z) });
            divHolderPos.z -= SpaceBetweenDivision.y;
        }

    }

    private void CreatePlants()
    {
        //hud
        trnHUD.localScale *= 0.5f;

        float left = 0f;
        float leftSize = 0f;
        float right = 0f;
        float rightSize = 0f;

        // Odd counts give the left and right sides different steps. For example, 5 plants give
        // 10/4 = 2.5 on the left (L at -2.5, -5, -7.5) and 10/3 ≈ 3.33 on the right (R at 3.33,
        // 6.67).
        if (NumberOfPlants % 2 > 0)
        {
            int j = NumberOfPlants / 2;
            j++;
            left = _hudAreaSize / ++j;
            leftSize = left;
            right = _hudAreaSize / --j;
            rightSize = right;
        }
        else
        {
            // Even counts share one step. For example, 4 plants give 5, placing L at -5 and -10
            // and R at 5 and 10.
            right = left = _hudAreaSize / (NumberOfPlants * 0.5f);
            leftSize = rightSize = left;
        }
        
        trnHUD.localScale = Vector3.one;
        for (int i = 0; i < NumberOfPlants; i++)
        {
            TratBioObjectHolder obj = Instantiate(_prfObjHolder);
            obj.gameObject.SetParentAndZero(trnHUD);
            // Even indices go left and odd indices go right, each side stepping outward by i / 2.
            if (i % 2 > 0)
            {
                obj.name = "#HUD3D_R" + (i / 2);
                obj.transform.localPosition = Vector3.right * (rightSize + (right * (i / 2)));
            }
            else
            {
                obj.name = "#HUD3D_L" + (i / 2);
                obj.transform.localPosition = Vector3.left * (leftSize + (left * (i / 2)));
            }

            TratBioPlant planta = Instantiate( _prfPlanta);
            planta.name = _prfPlanta.name + i;
            obj.Set(i, planta);
            _plantas.Add(planta);
            _hudHolders.Add(obj);
        }

        // Plants start locked; StartGame unlocks them.
        foreach (TratBioPlant item in _plantas)
        {
            item.Lock(true);
        }
    }
    private void CreateSolidObjects()
    {
        // The pool gets the lane count along with speed, scale and the area to parent solids to.
        _solidObjPool = new TratBioDejSolidoPool(this, _prfDejetoSolido, _areaLines.Count, ObjectsSpeed, SolidsScale, trnArea);
    }

    /// <summary>
    /// Takes a random free lane, marks it occupied and places a pooled solid on it. With no free
    /// lane nothing happens, though Update has already reset the timer.
    /// </summary>
    private void NewSolid()
    {
        AreaLines[] freeLines = _areaLines.Where(x => !x.ocuppied).ToArray();

        if (freeLines.Length > 0)
        {
            AreaLines line = freeLines[Random.Range(0, freeLines.Length)];
            line.ocuppied = true;

            TratBioDejSolido obj = _solidObjPool.GetItem();
            obj.Set(line.ID, line.position, line.inverted);
            _solidsActive++;
            if(!LocalMonoBehaviour.GameManager.IsFreeMiniGame)
                _solidsToGo--;
        }
    }

    /// <summary>
    /// Picks a random tank that is neither dirty nor holding a plant and calls SetDirty(1f) on it.
    /// With none free, it returns without counting.
    /// </summary>
    private void NewDirty()
    {
        TratBioObjectHolder[] freeSpaces = _divHolders.Where(x => !x.isDirty && !x.hasPlant).ToArray();

        if (freeSpaces.Length == 0)
        {
            return;
        }

        TratBioObjectHolder divHolder = freeSpaces[Random.Range(0, freeSpaces.Length)];

        divHolder.SetDirty(1f);

        _spotsDirty++;

    }
    public override void OnEndGame()
    {
        base.OnEndGame();
    }
    #endregion

}
