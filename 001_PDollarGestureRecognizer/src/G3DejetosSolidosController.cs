/*
 * Runs a mini-game in which pieces of debris spawn at random positions across the spawn area, move
 * along a Bezier curve toward the player, and are shot with pooled projectiles. On tablet, shots
 * come from a button; on Kinect, they come from a throw component added at runtime. Both input
 * paths pass through Shot, where a _recharging flag held for shootDelay limits the fire rate.
 * Spawned objects are tracked in objectsInstance and removed through RemoveObjectInstance, which
 * scores destroyed ones. The spawn coroutine counts down per stage and moves up through level
 * stages to 2. It then waits until no tracked objects remain before showing the end dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class G3DejetosSolidosController : MiniGameController
{
    [System.Serializable]
    public class DebugConfig
    {
        public bool isDebugging;

        public Image Image;

        public G3DejSolLevelConfig Config;

    }

    [Header("Debug Config")]
    public DebugConfig debug;

    [Header("Levels Config")]
    public List<G3DejSolConfig> kinectLevelsConfig;
    public List<G3DejSolConfig> mobileLevelsConfig;

    [Header("Global Configs")]
    [Range(0f, 1f)]
    public float shootDelay;
    [Range(0f, 1f)]
    public float damagePerObject;

    [Header("Prefabs")]
    public List<G3DejSolObjsPrefabs> objsPrefabs;

    [Header("Holders")]
    public Transform spawnHolder;
    public Transform trnHolderItens;
    public Transform trnHolderTiros;
    public MoveTexture waterTexture;

    [Header("UI Objs")]
    public Button btShot;
    public BezierCurve bezier;

    [Header("Player")]
    public PlayerMoviment playerMovimentRef;
    public KinectCharacter character;

    Pool<DejSolTiro> _poolShots;
    internal Vector3 _spawnPos;
    float _initialSpawnX;
    float _lastSpawnX;
    bool _recharging;
    internal bool canShot;

    int objectsToInstantiate;

    List<GameObject> objectsInstance;

    /// <summary>
    /// Picks the platform's list and indexes it by the global mini-game level.
    /// </summary>
    public G3DejSolConfig CurrentLevelConfigs { get { return GameController.VersaoTablet ? mobileLevelsConfig[GameController.CurrentMiniGameLevel] : kinectLevelsConfig[GameController.CurrentMiniGameLevel]; } }

	public G3DejSolLevelConfig CurrentLevelConfig { get { return debug.isDebugging ? debug.Config : CurrentLevelConfigs.Config[levelStage]; } }

	public int ObjectsToInstantiate { get { return debug.isDebugging ? debug.Config.ObjectsToInstantiate : CurrentLevelConfigs.Config[levelStage].ObjectsToInstantiate; } }

    public float InstantiateDelay { get { return CurrentLevelConfig.InstantiateDelay; } }

    /// <summary>
    /// Objects move along negative z. For example, a configured speed of 3 gives (0, 0, -3).
    /// </summary>
    public Vector3 ObjectsVelocity { get { return new Vector3(0, 0, -CurrentLevelConfig.ObjectsVelocity); } }

    public List<DejSolObjType> ObjsTypes { get { return CurrentLevelConfig.ObjsTypes; } }
    

    public override void LoadGame()
    {
        currentGameID = 2;
        LoadControllers();

        if (debug.isDebugging)
            debug.Image.gameObject.SetActive(true);

        // The spawn strip is centred on x = 0, and its width is the holder's x scale. For example,
        // a scale of 10 gives a range of -5 to 5.
        _spawnPos = new Vector3(0, spawnHolder.localPosition.y, spawnHolder.localPosition.z);
        _initialSpawnX = _spawnPos.x - spawnHolder.localScale.x * 0.5f;
        _lastSpawnX = _spawnPos.x + spawnHolder.localScale.x * 0.5f;

        score = new ScoreManager(new ScoreConfig(4.2f, 5f, 70f, 90f, false), this);

        DejSolTiro prefab = Resources.Load("ArtsContents/Minigames/G3 - Dejetos Solidos/Prefabs/PRF_G3_Tiro", typeof(DejSolTiro)) as DejSolTiro;

        _poolShots = new Pool<DejSolTiro>();
        // Pre-creates 10 shots under trnHolderTiros.
        _poolShots.CreatePool(prefab, 10, true, trnHolderTiros, true, true);

        objectsInstance = new List<GameObject>();

        // The first budget comes from the stage current at load time.
        objectsToInstantiate = ObjectsToInstantiate;

        if (GameController.VersaoTablet)
        {
            // Replacing the event drops any listeners set in the Inspector, so the button fires
            // only Shot.
            btShot.onClick = new Button.ButtonClickedEvent();
            btShot.onClick.AddListener(() => Shot(true, null));
            if (Application.platform == RuntimePlatform.WindowsEditor)
                if (Input.GetKeyDown(KeyCode.Space))
                    Shot();
        }
        else
        {
            KinectThrow throowComponent = this.gameObject.AddComponent<KinectThrow>();
            throowComponent.Init();
            throowComponent.OnThrow += Shot;
        }

		// Movement stays locked until StartGame enables it.
		PlayerMoviment = playerMovimentRef;
        playerMovimentRef.enabled = false;
		character.CurrentChar.canMove = false;
    }

    public override void StartGame(int level = 1)
    {
        playerMovimentRef.enabled = true;
        character.CurrentChar.canMove = true;
        score.Start();
        canShot = true;
        StartCoroutine(InstantiateObjectsRoutine());
    }

    public override void PauseGame(bool pause)
    {
        throw new System.NotImplementedException();
    }

    public override void StopGame()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Each hit costs the fixed damagePerObject and plays an error sound. The game ends when health
    /// reaches zero.
    /// </summary>
    public void TakeDamage()
    {
        TakeDamage(damagePerObject);

        AudioManager.PlayOneShot(AudioEvent.G1_Error);

        if (Health <= 0)
        {
            OnEndGame();
            CanvasManager.gameOver.Open();
            this.gameObject.SetActive(false);
        }

    }

    public void Shot(bool sucess = true, bool? useRightHand = null)
    {
        // Reports of a failed action fire nothing.
        if (!sucess)
            return;

        // Both overloads check the reload and canShot.
        if (_recharging || !canShot)
            return;

        if (TimeController.GamePaused)
            return;

        StartCoroutine(ShotRoutine(useRightHand));
    }

    /// <summary>
    /// Applies the same gates as the other overload, with the hand always specified.
    /// </summary>
    public void Shot(bool useRightHand)
    {
        if (_recharging || !canShot)
            return;

        if (TimeController.GamePaused)
            return;
        
        StartCoroutine(ShotRoutine(useRightHand));
    }

    public void RemoveObjectInstance(GameObject go, bool isDestroid = false)
    {
        objectsInstance.Remove(go);
        // Only destroyed objects score; objects that leave without being destroyed just stop being
        // tracked.
        if (isDestroid) score.Scored();
    }



    IEnumerator ShotRoutine(bool? useRightHand)
    {
		AudioManager.PlayOneShot(AudioEvent.G1_CloseHand);
		
		character.CurrentChar.PunchAnimation();
		
        DejSolTiro tiro = _poolShots.GetItem();
        // With a hand given, the shot starts one unit to that side of the player; otherwise it
        // starts at the player.
        if (useRightHand.HasValue)
        {
            tiro.Init(playerMovimentRef.trnPlayer.localPosition + (useRightHand.Value ? Vector3.right : -Vector3.right));
        }
        else
            tiro.Init(playerMovimentRef.trnPlayer.localPosition);

        // Blocks further shots for shootDelay. For example, 0.3 s allows about three shots per
        // second.
        _recharging = true;
        yield return TimeController.WaitForSeconds(shootDelay);
        _recharging = false;
    }

    IEnumerator InstantiateObjectsRoutine()
    {
        while (objectsToInstantiate > 0)
        {
            if(waterTexture.speed.x != ObjectsVelocity.z)
			{
				// Scrolls the water at half the objects' z speed. For example, -3 gives -1.5.
				waterTexture.speed = new Vector2(ObjectsVelocity.z /2, 0);
			}

            DejSolObjType objType = ObjsTypes[Random.Range(0, ObjsTypes.Count)];
            // Every type in ObjsTypes needs a matching entry in objsPrefabs.
            G3DejSolObjsPrefabs prefab = objsPrefabs.Where(x => x.Type == objType).FirstOrDefault();

            DejSolObjHolder go = Instantiate(prefab.Prefab);
            go.transform.SetParent(trnHolderItens);
            // The x position is inset by the object's SizeX on both sides so it stays within the
            // strip.
            go.transform.localPosition = _spawnPos + Vector3.right * Random.Range(_initialSpawnX + go.SizeX, _lastSpawnX - go.SizeX);
            go.transform.localRotation = Quaternion.identity;
            go.GetComponent<MoveObject>().Init(bezier, ObjectsVelocity, true);
            go.GetComponent<DejSolObjHolder>().Init(0, prefab.Damage, this);
            objectsInstance.Add(go.gameObject);

			// In free mode the budget never drops, so spawning continues without end.
			if (!GameManager.IsFreeMiniGame)
				objectsToInstantiate--;
			
			// When a stage's budget runs out, it reloads from the next stage, up to stage 2.
			if (!debug.isDebugging && objectsToInstantiate <= 0 && levelStage < 2)
			{
				levelStage++;
				objectsToInstantiate = ObjectsToInstantiate;
			}

            yield return TimeController.WaitForSeconds(InstantiateDelay);
        }

        // Drops entries for objects that were already destroyed. The loop then waits until
        // RemoveObjectInstance has emptied the list.
        objectsInstance.RemoveAll(go => go == null);
        while (objectsInstance.Count > 0)
        {
            yield return TimeController.WaitForSeconds(0.5f);
        }

        // Plays the finishing animations and loads the end dialogue once all debris is gone.
        playerMovimentRef.enabled = true;
        character.CurrentChar.FinishGameAnimation();
        character.CurrentChar.PunchAnimation();
        GuideManager.LoadEndDialogue();
    }
}
