/*
 * Runs a mini-game in which cracks appear on a grid of slots and the player must close them before
 * health drains away. LoadGame must run before StartGame. It builds the slot grid, the crack pool
 * and the platform-specific input: hand raycasting and foot healing on Kinect, or a swipe heal on
 * tablet. The Routine coroutine then opens cracks in waves. While any slot is active, Update
 * drains health in proportion to the number of active slots, and on Kinect it also tests the hand
 * cursor against each one. Each slot reports back through finishDelegate to ObjectFinished, which
 * frees the slot and lowers the wave counter that Routine waits on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class G2DepoQuiController : MiniGameController
{
    [System.Serializable]
    public class DebugConfig
    {
        public bool isDebugging;
        public Image Image;
        
        public G2DepoQuiLevelConfig Config;

        [Header("Kinect Config")]
        [Range(.1f, 10f)]
        [Tooltip("Segundos para tapar o buraco")]
        public float SecondsToFinish = 3;
        [Header("Mobile Config")]
        [Range(1, 10)]
        [Tooltip("Cliques para tapar o buraco")]
        public float ClicksToFinish = 3;
    }

    [Header("Debug Config")]
    public DebugConfig debug;



    [Header("Levels Config")]

    public List<G2DepoQuiKinectConfig> kinectLevelsConfig;
    public List<G2DepoQuiTabletConfig> mobileLevelsConfig;

    [Header("Global Config")]
    [Range(0, .01f)]
    public float damagePerSecondMobile;
    [Range(0, .01f)]
    public float damagePerSecondKinect;
    [Range(0, .1f)]
    public float healPerSecondKinect;

    [Header("Holders")]
    public RectTransform objsHolder;
    public Transform cracksHolder;

    [Header("UI Objs")]
    public Text txtWave;
    public ParticleSystem goActions;

    [Header("Water")]
    public Color colorGood;
    public Color colorBad;
    public Renderer waterRenderer;

    [Header("References")]
    public Camera mainCamera;
    

    #region private fields

    List<DepoQuiCollider> _activeHolders;
    List<DepoQuiCrack> _cracks;

    Texture[] _texRachaduras;
    MeshCursor _meshCursor;

    int _wavesRemaining;
    int _objectsToActivate;
    int _currentWaveObjectsRemaining;

    #endregion
    
    internal DepoQuiRaycaster _kinectHands;
    internal DepoQuiCollider[] _holders;
	internal DepoQuiHeal _swipeController;
	internal DepoQuiFootHeal _footHeal;

	#region Mations

	int audioSourceID;

	#endregion

	/// <summary>
	/// Indexes the list by the global mini-game level, so the list must have an entry at that
	/// index.
	/// </summary>
	public G2DepoQuiKinectConfig CurrentLevelKinectConfigs { get { return kinectLevelsConfig[GameController.CurrentMiniGameLevel]; } }
    public G2DepoQuiTabletConfig CurrentLevelTabletConfigs { get { return mobileLevelsConfig[GameController.CurrentMiniGameLevel]; } }

    /// <summary>
    /// A debug config overrides everything; otherwise the platform's level entry is indexed by
    /// levelStage, which Routine can raise to 2.
    /// </summary>
    public G2DepoQuiLevelConfig CurrentLevelConfig {

        get {
            G2DepoQuiLevelConfig toReturn;
            if (debug.isDebugging)
                toReturn = debug.Config;
            else
            {
                if (GameController.VersaoTablet)
                    toReturn = CurrentLevelTabletConfigs.Config[levelStage];
                else
                    toReturn = CurrentLevelKinectConfigs.Config[levelStage];
            }
            return toReturn;
        }

    }

    public int WavesNumber { get { return CurrentLevelConfig.WavesNumber; } }

    public int ObjectsPerWave { get { return CurrentLevelConfig.ObjectsPerWave; } }

    public int MaxActiveObjects { get { return CurrentLevelConfig.MaxActiveObjects; } }

    public float DelayBetweenWaves { get { return CurrentLevelConfig.DelayBetweenWaves; } }

    public float DelayBetweenObjects { get { return CurrentLevelConfig.DelayBetweenObjects; } }

    /// <summary>
    /// Outside debug mode this always reads the Kinect configs, whatever the platform.
    /// </summary>
    public float SecondsToFinish { get { return debug.isDebugging ? debug.SecondsToFinish : CurrentLevelKinectConfigs.Config[levelStage].SecondsToFinish; } }

    public float ClicksToFinish { get { return debug.isDebugging ? debug.ClicksToFinish: CurrentLevelTabletConfigs.Config[levelStage].ClicksToFinish; } }
    
    public float DamagePerSecond { get { return GameController.VersaoTablet ? damagePerSecondMobile : damagePerSecondKinect; } }


    // Update is called once per frame
    void Update () {

        // Nothing drains or is tested while paused, so a paused wave costs no health.
        if (TimeController.GamePaused) return;

        if (_activeHolders.Count > 0)
        {
            // Only Kinect polls the pointer each frame; tablet slots are not tested here.
            if (!GameController.VersaoTablet)
            {
                for (int i = 0; i < _activeHolders.Count; i++)
                {
                    TestHolder(_activeHolders[i]);
                }
			}
            
			// The drain grows with every open crack. For example, 0.005 per second times 3 active
			// slots times a 0.1 s frame removes 0.0015 health.
			TakeDamage(DamagePerSecond * _activeHolders.Count * TimeController.deltaTime);
        }
    }

	public override void LoadGame()
    {
        currentGameID = 1;
        // Must run first, because canvasController and kinectController are used below.
        LoadControllers();

        if (debug.isDebugging)
            debug.Image.gameObject.SetActive(true);

        if(GameController.VersaoTablet)
            _swipeController = canvasController.GameCanvas.GetComponentInChildren<DepoQuiHeal>();
        else
        {
	        _footHeal = GetComponentInChildren<DepoQuiFootHeal>();
	        // The foot heal stays disabled until Routine enables it during the break between
	        // waves.
	        _footHeal.OnMovimentExecuted += HealKinect;
	        _footHeal.enabled = false;
	        _kinectHands = GetComponentInChildren<DepoQuiRaycaster>();
	        _kinectHands.Init();

            kinectController.KinectMouse.smoothAmount = 10;
            kinectController.KinectMouse.cursorSmoothing = .95f;
            kinectController.KinectMouse.mouseSensitivity = 5f;
        }

        _meshCursor = GetComponentInChildren<MeshCursor>();

        // Sorting by name fixes the order that GetCrackTexture indexes into.
        _texRachaduras = Resources.LoadAll<Texture>("ArtsContents/MiniGames/G2 - Depositos Quimicos/Textures/Rachaduras/").OrderBy(x => x.name).ToArray();
        score = new ScoreManager(new ScoreConfig(4.2f, 4f, 50f, 70f, false), this);

        DepoQuiCollider prefabHolder = Resources.Load("ArtsContents/MiniGames/G2 - Depositos Quimicos/Prefabs/PRF_G2_Collider", typeof(DepoQuiCollider)) as DepoQuiCollider;
        Vector2 holderSize = prefabHolder.GetComponent<RectTransform>().sizeDelta;
        
        // The slot count per axis is rounded. For example, a 1000×600 holder with 200×200 slots
        // gives a 5×3 grid of 15 slots.
        int horizontalGridCount = Mathf.RoundToInt(objsHolder.sizeDelta.x / holderSize.x);
        int verticalGridCount = Mathf.RoundToInt(objsHolder.sizeDelta.y / holderSize.y);
        _holders = new DepoQuiCollider[horizontalGridCount * verticalGridCount];
        _activeHolders = new List<DepoQuiCollider>();

        // Starts at the first cell centre. With the example above, that is (-400, -200); x then
        // steps by 200 up to 400, and each row moves up by 200.
        Vector2 curPos = (-objsHolder.sizeDelta + holderSize) * .5f;
        float initialX = curPos.x;
        int id = 0;
        for (int i = 0; i < verticalGridCount; i++)
        {
            for (int j = 0; j < horizontalGridCount; j++)
            {
                DepoQuiCollider col = Instantiate(prefabHolder);
                col.name = "Objeto Holder " + id;
                
                col.rtHolder.SetParent(objsHolder);
                col.rtHolder.localScale = Vector3.one;
                col.rtHolder.anchoredPosition = curPos;
                // The slot later calls ObjectFinished with its id.
                col.finishDelegate += ObjectFinished;

                // The slot's world position is used as a screen point and raycast up to 200 units
                // into the scene, giving Init a surface point and normal. On a miss, the slot gets
                // the origin, faces -forward and a log entry is written.
                Vector3 screenPointPos = col.rtHolder.position;
                screenPointPos.z = 0;
                Ray ray = mainCamera.ScreenPointToRay(screenPointPos);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 200f))
                {
                    col.Init(id, hit.point, hit.normal);
                }
                else
                {
                    col.Init(id, Vector3.zero, -Vector3.forward);
                    Debug.Log("Não foi possível encontrar a posição para o seguinte item: " + col.name);
                }

                // Ids match array indices; ObjectFinished depends on this.
                _holders[id] = col;
                
                id++;
                curPos.x += holderSize.x;
            }
            curPos.x = initialX;
            curPos.y += holderSize.y;
        }

        // Pre-creates as many cracks as the current stage allows active at once. GetCrack grows
        // the pool later if needed.
        _cracks = new List<DepoQuiCrack>();
        for (int i = 0; i < MaxActiveObjects; i++)
        {
            NewCrack();
        }

    }

    public override void StartGame(int level = 1)
    {
        score.Start();
        // Negative damage heals, so this adds one unit of health before the first wave.
        TakeDamage(-1);
        StartCoroutine(Routine());
    }

    public override void PauseGame(bool pause)
    {
        throw new System.NotImplementedException();
    }

    public override void StopGame()
    {
        throw new System.NotImplementedException();
    }

    public override void TakeDamage(float dmg)
    {
        // The water colour is computed from Health before this call's damage is applied.
        waterRenderer.material.color = Color.Lerp(colorBad, colorGood, Health);

        base.TakeDamage(dmg);

        // When health runs out, the game ends, the game-over canvas opens and the controller's
        // GameObject is disabled.
        if(Health <= 0)
        {
            OnEndGame();
            CanvasManager.gameOver.Open();
            this.gameObject.SetActive(false);
        }

    }

    public Texture GetCrackTexture(float vida)
    {
        // The small nudge keeps exact fractions from rounding down. With 5 textures, vida 0.5
        // gives (int)(0.501×4) = 2, and vida 1 gives index 4.
        vida += .001f;
        return _texRachaduras[(int)(vida * (_texRachaduras.Length -1))];
    }

    public void SetMouse(bool active)
    {
        // The cursor is tinted only on tablet.
        if (GameController.VersaoTablet)
            _meshCursor.brushCursor.color = active ? Color.yellow : Color.white;
    }
	
    public void ObjectFinished(int id)
    {
        _holders[id].SetFinished();
        score.Scored();

        _activeHolders.Remove(_holders[id]);
        // Routine's inner loop ends only when this count reaches zero.
        _currentWaveObjectsRemaining--;

        if (!GameController.VersaoTablet)
        {
            print("KINECT FINESHED");
        }
    }

    void HealKinect()
    {
        // Each movement event heals a fixed step. For example, 0.05 × 0.02 s gives 0.001.
        TakeDamage(-healPerSecondKinect * Time.fixedDeltaTime);
	}
    

    public bool TestHolder(DepoQuiCollider holder)
    {
        // Tests the Kinect cursor's world position against the slot.
        return holder.TestPointer(_meshCursor.kinectGO.position, 0);
    }
    DepoQuiCrack NewCrack()
    {
        DepoQuiCrack _crack = Instantiate(Resources.Load("ArtsContents/MiniGames/G2 - Depositos Quimicos/Prefabs/PRF_G2_Crack", typeof(DepoQuiCrack)) as DepoQuiCrack);
        _crack.name = "#Crack " + _cracks.Count;
        _crack.transform.localScale = Vector3.one * 0.35f;
        _crack.transform.SetParent(cracksHolder);
        _crack.Init();
        _cracks.Add(_crack);
        return _crack;
    }
    /// <summary>
    /// Reuses the first inactive crack, and creates a new one only when all are in use.
    /// </summary>
    DepoQuiCrack GetCrack()
    {
        for (int i = 0; i < _cracks.Count; i++)
		{
            if (!_cracks[i].isActive)
                return _cracks[i];
		}

        return NewCrack();
    }
    #region Coroutines

    /// <summary>
    /// Each wave activates ObjectsPerWave slots, keeping no more than MaxActiveObjects open at
    /// once. The wave ends only after all of them are finished.
    /// </summary>
    IEnumerator Routine()
    {

        _wavesRemaining = WavesNumber;
        while (_wavesRemaining > 0)
        {
            _currentWaveObjectsRemaining = _objectsToActivate = ObjectsPerWave;
            while (_currentWaveObjectsRemaining > 0)
            {
                // The delay is awaited before a free slot is picked. When the budget is spent or
                // the active limit is reached, the loop waits one frame.
                if (_objectsToActivate > 0 && _activeHolders.Count < MaxActiveObjects)
                {
                    yield return TimeController.WaitForSeconds(DelayBetweenObjects);
                    
                    List<DepoQuiCollider> freeHolders = _holders.Where(x => !x.Active).ToList();
                    DepoQuiCollider randomHolder = freeHolders[Random.Range(0, freeHolders.Count)];
                    randomHolder.Activate(GetCrack());
                    _activeHolders.Add(randomHolder);
                                        
                    _objectsToActivate--;
                    

                }
                else
                {
                    yield return null;
                }
            }

			// In free mode the wave count never drops, so waves repeat without end.
			if (!GameManager.IsFreeMiniGame)
				_wavesRemaining--;
			
            // A heal phase with effects and looping audio runs only when the break lasts more than
            // one second.
            bool canRecoverLife = DelayBetweenWaves > 1;
            if (canRecoverLife)
			{
				goActions.Play();
				audioSourceID = AudioManager.PlayLoop(AudioEvent.G1_Drawing);

				if (GameController.VersaoTablet)
					_swipeController.SetState(true, false);
				else
					_footHeal.enabled = true;
	        }

			yield return TimeController.WaitForSeconds(DelayBetweenWaves);
            if (canRecoverLife)
			{
				if (GameController.VersaoTablet)
					_swipeController.SetState(false, false);
				else
					_footHeal.enabled = false;
				
				AudioManager.StopDelayed(audioSourceID, 1);
				goActions.Stop();
			}
            // When a stage's waves run out, the wave count reloads from the next stage's config,
            // up to stage 2. For example, 3 waves per stage gives 9 waves in total.
            if (_wavesRemaining <= 0 && !debug.isDebugging && levelStage < 2)
            {
                levelStage++;
                _wavesRemaining = WavesNumber;
            }
        }
        // Reached after the last stage's waves are done.
        txtWave.text = "Fim";
        GuideManager.LoadEndDialogue();
        yield return null;
    }
    #endregion



}
