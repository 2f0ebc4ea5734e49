/*
 * Runs a sorting mini-game in which polluting objects spawn beside an area, move along +X, and are
 * picked up and flung by the player. LoadGame sets up scoring and the prefab set. Off tablet, it
 * also adds a KinectThrow listener. StartGame turns movement on and starts SpawnRoutine, which
 * works through up to three stages of spawns and then waits until _objectsDestroyed reaches the
 * total over all stages before loading the end dialogue. On tablet, Update turns a click on a
 * collected object into PrepareThrow and a drag-and-release into Throw. On Kinect, ThrowWithKinect
 * throws from whichever hand fired. TakeDamage lowers Health and ends the game at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class G5FontesDePoluicaoController : MiniGameController
{
    /// <summary>
    /// Debug config
    /// </summary>
    [Header("Debug Config")]
    public DebugConfig debug;
    /// <summary>
    /// When isDebugging is set, Config replaces the per-level stage list, SpawnRoutine never
    /// advances the stage, and Image is shown on load.
    /// </summary>
    [System.Serializable]
    public class DebugConfig
    {
        public bool isDebugging;
        public UnityEngine.UI.Image Image;

        public G5FontesPoluicaoLevelConfig Config;
    }

    /// <summary>
    /// Level config
    /// </summary>
    [Header("Levels Config")]
    public List<G5FontesPoluicaoConfig> mobileLevelsConfig;
    public List<G5FontesPoluicaoConfig> kinectLevelsConfig;

    /// <summary>
    /// Reference
    /// </summary>
    [Header("Refernces")]
    public Transform trnSpawnArea;
    public Transform trnObjectsParent;
    public AlignWithCamera align;
    public Transform spriteArrow;
    public LineRenderer lineRendererInverse;

    public LayerMask raycastMask;
    public LayerMask objectMask;

    public List<FontesPoluicaoReceiver> receivers;

    public KinectCharacter character;

    /// <summary>
    /// Kinect config
    /// </summary>
    [Header("Kinect references")]
    public FontesPoluicaoHand rightHandMale;
    public FontesPoluicaoHand leftHandMale;

    public FontesPoluicaoHand rightHandFemale;
    public FontesPoluicaoHand leftHandFemale;

    /// <summary>
    /// Picks the male or female hand rig from the current user's character choice, and falls back
    /// to the male rig when no user is set; LeftHand below follows the same rule.
    /// </summary>
    public FontesPoluicaoHand RightHand
    {
        get
        {
            if (UserController.Current != null)
            {
                return UserController.Current.useMaleChar ? rightHandMale : rightHandFemale;
            }

            return rightHandMale;
        }
    }
    public FontesPoluicaoHand LeftHand 
    {
        get
        {
            if (UserController.Current != null)
            {
                return UserController.Current.useMaleChar ? leftHandMale : leftHandFemale;
            }

            return leftHandMale;
        }
    }

    /// <summary>
    /// Object being aimed on tablet: set by PrepareThrow and cleared in Throw's delayed callback.
    /// While it is set, Update aims instead of picking.
    /// </summary>
    internal FontesPoluicaoObject _objToThrow;
    internal FontesPoluicaoObject[] _objectsToSpawn;
    private Vector3 _directionToThrow;
    private float _spawnSize;
    /// <summary>
    /// Spawns in the current stage only; SpawnRoutine adds it into _totalObjectsSpawned and resets
    /// it when a stage ends.
    /// </summary>
    private int _objectsSpawned;
    /// <summary>
    /// SpawnRoutine compares this against ObjectsToInstantiateTotal to finish the level; here it is
    /// raised for lostObject damage.
    /// </summary>
    public int _objectsDestroyed;
    private int _totalObjectsSpawned;
    /// <summary>
    /// Cleared by Throw for the 0.3 s before the object leaves, so neither branch of Update can
    /// pick or throw meanwhile.
    /// </summary>
    internal bool canThrow;


    #region Prorpties

    /// <summary>
    /// Both lists are indexed by GameController.CurrentMiniGameLevel, so each needs an entry for
    /// every level that can be reached; the tablet flag picks the list.
    /// </summary>
    public G5FontesPoluicaoConfig CurrentLevelConfigs
    {
        get
        {
            return GameController.VersaoTablet ? mobileLevelsConfig[GameController.CurrentMiniGameLevel] : kinectLevelsConfig[GameController.CurrentMiniGameLevel];
        }
    }
    public G5FontesPoluicaoLevelConfig CurrentLevelConfig
    {
        get
        {
            // In debug the single debug.Config serves every stage; otherwise levelStage (0 to 2)
            // indexes the level's stage list.
            return debug.isDebugging ? debug.Config : CurrentLevelConfigs.Config[levelStage];
        }
    }

    public int ObjectsToInstantiateTotal
    {
        get
        {
            // Sums ObjectsToInstantiate over all stages. For example, stages of 5, 6 and 8 give
            // 19, the destroyed count SpawnRoutine waits for.
            return debug.isDebugging ? debug.Config.ObjectsToInstantiate : CurrentLevelConfigs.Config.Select(x => x.ObjectsToInstantiate).Sum();
        }
    }
    public int ObjectsToInstantiate
    {
        get
        {
            return CurrentLevelConfig.ObjectsToInstantiate;
        }
    }
    public bool NotAbsorbWrongItens
    {
        get
        {
            return CurrentLevelConfig.NotAbsorbWrongItens;
        }
    }
    public bool DamagePerWrongMove
    {
        get
        {
            return CurrentLevelConfig.DamagePerWrongMove;
        }
    }
    public float InstantiateDelay
    {
        get
        {
            return CurrentLevelConfig.InstantiateDelay;
        }
    }
    public float ObjectsVelocity
    {
        get
        {
            return CurrentLevelConfig.ObjectsVelocity;
        }
    }
    public List<FontesDePoluicaoTipo> ObjsTypes
    {
        get
        {
            return CurrentLevelConfig.ObjsTypes;
        }
    }
    #endregion

    #region BaseMethods
    public override void LoadGame()
    {
        currentGameID = 4;

        LoadControllers();

        if (debug.isDebugging)
        {
            debug.Image.gameObject.SetActive(true);
        }
        if (!GameController.VersaoTablet)
        {
            // Kinect builds get a KinectThrow component whose OnThrow event calls ThrowWithKinect
            // with the arm that threw.
            KinectThrow kinect = gameObject.AddComponent<KinectThrow>();
            kinect.Init();
            kinect.OnThrow += ThrowWithKinect;
            kinect.TestAnyDirection = true;
        }


        // 20.2, 7, 60 and 80 are the scoring parameters for this game; G6 uses its own set.
        score = new ScoreManager(new ScoreConfig(20.2f, 7f, 60, 80, false), this);

        // Loads every FontesPoluicaoObject prefab in that folder; SpawnObject picks among them by
        // tipoDePoluicao.
        _objectsToSpawn = Resources.LoadAll<FontesPoluicaoObject>("ArtsContents/MiniGames/G5 - Fontes de Poluicao/Prefabs/GameObjects/");

        align.Init();

        // Negated half of the spawn area's Z scale. For example, a scale of 8 gives -4, and with
        // obj.size 1 SpawnObject's bounds become 3 and -3.
        _spawnSize = -trnSpawnArea.localScale.z * 0.5f;

        // Player movement and character motion stay off until StartGame turns them on.
        PlayerMoviment.enabled = false;
        character.CurrentChar.canMove = false;
    }
    public override void StartGame(int level = 1)
    {
        // Tutorial items absorbed before the start are not the level's.
        _objectsDestroyed = 0;
        PlayerMoviment.enabled = true;
        character.CurrentChar.canMove = true;
        canThrow = true;

        score.Start();

        // The coroutine belongs to this component, so deactivating the GameObject on game over
        // also stops it.
        StartCoroutine(SpawnRoutine());
    }
    public override void PauseGame(bool pause)
    {
    }
    public override void StopGame()
    {
    }
    #endregion

    #region PublicMethods
    // Methods
    private void Update()
    {
        // Only tablet input is read here; Kinect throws arrive through the OnThrow event.
        if (GameController.VersaoTablet)
        {
            // With an object held, holding the button aims and releasing throws; with none held, a
            // fresh click tries to pick one.
            if (_objToThrow && canThrow)
            {
                if (Input.GetMouseButton(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, 100f, raycastMask))
                    {
                        Vector3 secondPos = hit.point;
                        Vector3 firstPos = _objToThrow.transform.position;
                        // Both points are flattened to y = 0 so aim direction and length are
                        // measured on the ground plane.
                        secondPos.y = firstPos.y = 0f;
                        // This works out to secondPos, so the line runs from the object to the
                        // pointer's hit point.
                        Vector3 inversedPos = firstPos - (firstPos - secondPos);

                        lineRendererInverse.SetPosition(0, firstPos);

                        lineRendererInverse.SetPosition(1, inversedPos);

                        // Drag length is capped at 12 for the arrow's size; for example, a 15-unit
                        // drag gives 12.
                        float distance = Mathf.Min(12f, Vector3.Distance(firstPos, inversedPos));

                        _directionToThrow = secondPos - firstPos;

                        // Drags of 1 unit or less hide the arrow and line and reset the arrow's
                        // scale. Longer ones place the arrow on the object, scaled 0.75 × distance
                        // wide and distance long, facing opposite the drag.
                        if (distance > 1f)
                        {
                            spriteArrow.position = firstPos;
                            spriteArrow.localScale = new Vector3(0.75f * distance, 1f, distance);

                            spriteArrow.transform.rotation = Quaternion.LookRotation(-_directionToThrow, Vector3.up);
                            if (!spriteArrow.gameObject.activeSelf)
                            {
                                spriteArrow.gameObject.SetActive(true);
                                lineRendererInverse.gameObject.SetActive(true);
                            }
                        }
                        else if (spriteArrow.gameObject.activeSelf)
                        {
                            lineRendererInverse.gameObject.SetActive(false);
                            spriteArrow.gameObject.SetActive(false);
                            spriteArrow.localScale = Vector3.one;
                        }
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // Release throws along the drag direction with the line's uncapped length;
                    // Throw caps it at 12 itself.
                    Throw(_directionToThrow.normalized, Vector3.Distance(lineRendererInverse.GetPosition(0), lineRendererInverse.GetPosition(1)));
                }
            }
            else if (Input.GetMouseButtonDown(0) && canThrow)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // A pick needs a hit on objectMask, the tag GameObject, and an object already in
                // the Collected state.
                if (Physics.Raycast(ray, out hit, 100f, objectMask) && hit.collider.CompareTag("GameObject"))
                {
                    FontesPoluicaoObject obj = hit.collider.GetComponent<FontesPoluicaoObject>();

                    if (obj.CurrentState == FontesPoluicaoObject.State.Collected)
                    {
                        PrepareThrow(obj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A wrong object costs 0.05 health. A lost object costs 0.1 and also counts as destroyed, so
    /// SpawnRoutine's final wait can still complete. Any other value only plays the error sound.
    /// </summary>
    public void TakeDamage(FontesDePoluicaoDano tipoDano)
    {
        AudioManager.PlayOneShot(AudioEvent.G1_Error);
        switch (tipoDano)
        {
            case FontesDePoluicaoDano.wrongObject:
                TakeDamage(0.05f);
                break;
            case FontesDePoluicaoDano.lostObject:
                TakeDamage(0.1f);
                ++_objectsDestroyed;
                break;
            default:
                break;
        }

        // At zero health OnEndGame runs, the game-over panel opens, movement stops and this
        // GameObject is deactivated, which also halts SpawnRoutine.
        if (Health <= 0)
        {
            OnEndGame();
            CanvasManager.gameOver.Open();
            PlayerMoviment.enabled = false;
            character.CurrentChar.canMove = false;
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Called from Update on tablet for a collected object; from then on Update treats input as
    /// aiming for this object.
    /// </summary>
    public void PrepareThrow(FontesPoluicaoObject obj)
    {
        _objToThrow = obj;
        // Slows time to 0.1 while aiming; FontesPoluicaoObject.Throw restores it.
        timeController.SetTimeScale(0.1f);
    }
    #endregion

    #region PrivateMethods
    /// <summary>
    /// Spawns one object every InstantiateDelay until the stage's count is met or health runs out,
    /// moving to the next stage (up to stage 2) each time a count is met.
    /// </summary>
    private IEnumerator SpawnRoutine()
    {
        while (_objectsSpawned < ObjectsToInstantiate && Health > 0f)
        {
            SpawnObject(_objectsSpawned);
            
            // In free mode the count never advances, so spawning goes on until health runs out and
            // every object gets id 0.
            if(!LocalMonoBehaviour.GameManager.IsFreeMiniGame)
                _objectsSpawned++;

            float delay = InstantiateDelay;

            // Counts the delay down with TimeController.deltaTime, yielding one frame per step.
            while(delay > 0f)
            {
                delay -= TimeController.deltaTime;
                yield return null;
            }

            // For example, with 5 objects per stage, after the fifth spawn and its delay, stage 0
            // becomes 1 and the counter restarts. At stage 2 the outer condition ends spawning
            // instead.
            if (!debug.isDebugging && _objectsSpawned >= ObjectsToInstantiate && levelStage < 2)
            {
                levelStage++;
                _totalObjectsSpawned += _objectsSpawned;
                _objectsSpawned = 0;
            }
        }
        _totalObjectsSpawned += _objectsSpawned;

        // Polls every frame; the level finishes only once destroyed objects reach the total over
        // all stages.
        while (ObjectsToInstantiateTotal > _objectsDestroyed)
        {
            yield return null;
        }

        PlayerMoviment.enabled = false;
        character.CurrentChar.canMove = false;
        GuideManager.LoadEndDialogue();
    }
    /// <summary>
    /// Chooses a random type from the stage's ObjsTypes and the first loaded prefab of that type.
    /// It then places the object at a random forward offset from the spawn area, shifted by its
    /// size on local -X, with local Y zeroed.
    /// </summary>
    private void SpawnObject(int id)
    {
        FontesDePoluicaoTipo objType = ObjsTypes[Random.Range(0, ObjsTypes.Count)];

        FontesPoluicaoObject prf = _objectsToSpawn.FirstOrDefault(x => x.tipoDePoluicao == objType);

        FontesPoluicaoObject obj = Instantiate(prf);
        obj.name = "#" + prf.name + id;
        obj.transform.SetParent(trnObjectsParent);
        obj.transform.position = trnSpawnArea.transform.position + trnSpawnArea.forward * Random.Range(-(_spawnSize + obj.size), _spawnSize + obj.size);
        obj.transform.localPosition -= Vector3.right * obj.size;
        obj.transform.localPosition -= Vector3.up * obj.transform.localPosition.y;

        // Starts the object moving along +X at the stage's ObjectsVelocity.
        obj.Init(id, ObjectsVelocity, Vector3.right);
    }
    private void Throw(Vector3 direction, float distance)
    {
        if (_objToThrow == null)
        {
            return;
        }

        lineRendererInverse.gameObject.SetActive(false);
        spriteArrow.gameObject.SetActive(false);

        // Passes true when the left hand holds this object itself; names can repeat across stages.
        character.CurrentChar.ThrowObject(LeftHand.holdedObject != null && _objToThrow == LeftHand.holdedObject);

        if (RightHand.holdedObject == _objToThrow)
        {
            RightHand.holdedObject = null;
        }
        if (LeftHand.holdedObject == _objToThrow)
        {
            LeftHand.holdedObject = null;
        }

        // Distance is capped at 12, then turned into extra velocity as distance × 10 × 7 / 100.
        // For example, 5 gives 3.5, and any drag of 12 or more gives 8.4.
        if (distance > 12f)
        {
            distance = 12f;
        }
        distance *= 10f;
        float extraVelocity = distance * 7f / 100f;
        canThrow = false;

        // The launch waits 0.3 s through LeanTween and reads _objToThrow inside the callback, so
        // it must stay set until then; canThrow = false keeps Update from replacing it.
        LeanTween.delayedCall(0.3f, delegate ()
        {
            _objToThrow.Throw(direction, extraVelocity);
            _objToThrow = null;
            canThrow = true;
        });
    }
    /// <summary>
    /// Handler for KinectThrow's event. It returns early if the firing arm's hand holds nothing;
    /// otherwise it reads that side's wrist and shoulder joints before the throw.
    /// </summary>
    private void ThrowWithKinect(bool usedRightArm)
    {
        print(usedRightArm);
        Vector3 wrist = Vector3.zero;
        Vector3 shoulder = Vector3.zero;
        if (usedRightArm)
        {
            if (RightHand.holdedObject == null)
            {
                return;
            }
            wrist = kinectController.GetJointPosition(Windows.Kinect.JointType.WristRight);
            shoulder = kinectController.GetJointPosition(Windows.Kinect.JointType.ShoulderRight);
        }
        else
        {
            if (LeftHand.holdedObject == null)
            {
                return;
            }
            wrist = kinectController.GetJointPosition(Windows.Kinect.JointType.WristLeft);
            shoulder = kinectController.GetJointPosition(Windows.Kinect.JointType.ShoulderLeft);
        }

        wrist.z = shoulder.z = 0f;

        _directionToThrow = (shoulder - wrist).normalized;
        _directionToThrow = new Vector3(0f, 0f, -1f);

        // The hand that fired throws its own held object at the stage's ObjectsVelocity.
        if (usedRightArm)
        {
            RightHand.ThrowObject(_directionToThrow, ObjectsVelocity);
        }
        else
        {
            LeftHand.ThrowObject(_directionToThrow, ObjectsVelocity);
        }
    } 
    #endregion

}
