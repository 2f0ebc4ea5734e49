/*
 * Runs a pipe-routing mini-game in which water flows pipe by pipe through a Rows × Collums grid,
 * from a fixed inlet above the top-left cell to a fixed outlet above the top-right cell.
 * CreateStage builds the board and asks the path finder for a path. It gives the path's cells
 * straight, turn and special types, then starts FillPipes, which fills one pipe at a time along
 * the ToID links. UpdateConnections and ReleaseConnection rewrite those links, and
 * UpdateConnections calls SystemCompleted when the top-right cell joins the outlet. Success or
 * failure ends in NextStage, which fades and destroys the board, then builds another stage or,
 * after the third won stage in normal play, loads the end dialogue. _pipesList, _currentPipe, the
 * two fixed pipes and _fillDuration are shared state, and LoadGame must run before any stage is
 * built.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using V_Lib;

public class G4SistTratamentoController : MiniGameController
{
    #region Classes
    /// <summary>
    /// Inspector options for testing: when isDebugging is on, Config replaces the stage configs,
    /// LoadGame shows Image, and NextStage does not end the game after the third stage.
    /// </summary>
    [System.Serializable]
    public class DebugConfig
    {
        public bool isDebugging;
        public G4SisTratLevelConfig Config;
        public Image Image;
    }
    #endregion
    #region Variables
    #region Public Variables
    /// <summary>
    /// Level configs are indexed by the current mini-game level, so each version's list must hold at
    /// least one entry per level.
    /// </summary>
    public G4SisTratConfig CurrentLevelConfigs => GameController.VersaoTablet ? mobileLevelsConfig[GameController.CurrentMiniGameLevel] : kinectLevelsConfig[GameController.CurrentMiniGameLevel];
    /// <summary>
    /// Chosen by priority: the tutorial config while a dialogue is open, then debug.Config when
    /// debugging, otherwise entry levelStage of the current level's list. Collums, Rows and the
    /// other shortcuts below re-read this on every access, so they follow the switch if IsOnDialoge
    /// changes between calls.
    /// </summary>
    public G4SisTratLevelConfig CurrentLevelConfig => GameController.IsOnDialoge ? tutorialLevelConfig : debug.isDebugging ? debug.Config : CurrentLevelConfigs.Config[levelStage];

    public int Collums => CurrentLevelConfig.Collums;
    public int Rows => CurrentLevelConfig.Rows;
    public int Steps => CurrentLevelConfig.Steps;
    public int SpecialPipes => CurrentLevelConfig.SpecialPipes;
    public float FillDuration => CurrentLevelConfig.FillDuration;
    [Header("Debug Config")]
    public DebugConfig debug;

    [Header("Levels Config")]
    public List<G4SisTratConfig> mobileLevelsConfig;
    public List<G4SisTratConfig> kinectLevelsConfig;

    /// <summary>
    /// pipeReference is the template cloned for every pipe; CreateStructure turns it on only while
    /// cloning.
    /// </summary>
    [Header("Others")]
    public SisTratPipeHolder pipeReference;
    [Range(0f, 3f)]
    public float delayBetweenStages;
    [Range(0f, 2f)]
    public float fadeBetweenStagesDuration;
    /// <summary>
    /// Passed to TakeDamage on each failed stage outside a dialogue.
    /// </summary>
    [Range(0f, 1f)]
    public float damageForFail;
    /// <summary>
    /// One entry per grid height, looked up by Rows to place and scale the board.
    /// </summary>
    public List<G4SisTratPipeScalation> pipesScale;

    /// <summary>
    /// Invoked by SystemCompleted during a dialogue; when it is unset, the tutorial board is shown
    /// filled instead.
    /// </summary>
    public System.Action onDialogueFineshed;
    #endregion

    #region Private Variables
    /// <summary>
    /// Set when a pipe starts filling; DestroyGame clears it to cut the running fill short.
    /// </summary>
    private bool _keepFillingPipe;
    /// <summary>
    /// Board root that holds every pipe; each stage creates a new one and DestroyGame removes it.
    /// </summary>
    private RectTransform _rtPipeHolderTemp;
    private Coroutine _fillPipesRoutine;
    private SisTratPathFinder _pathFinder;
    private SisTratImgsHolder[] _pipesPrefabs;
    /// <summary>
    /// Handle of the looping water sound started by FillPipes, stopped on success or failure.
    /// </summary>
    private int audioSourceID;
    /// <summary>
    /// Grid ids of the generated path in flow order; SystemCompleted reads their fill amounts to
    /// grade the stage.
    /// </summary>
    private List<int> selectedPipesID;
    #endregion
    #region Internal Variables
    internal SisTratRaycaster _kinectHands;

    /// <summary>
    /// _fillDuration is the per-pipe fill time used by FillCurrentPipe; it is replaced by
    /// _fillDurationOnComplete once the system is completed.
    /// </summary>
    internal float _fillDurationOnComplete;
    internal float _fillDuration;

    /// <summary>
    /// The pipe FillCurrentPipe is filling; the fill routines move it along ToID.
    /// </summary>
    internal SisTratPipeHolder _currentPipe;
    /// <summary>
    /// Inlet and outlet, kept out of _pipesList; their ids 999 and 1000 are set in CreateStage and
    /// CreateStageTutorial.
    /// </summary>
    internal SisTratPipeHolder _fixedFirstPipe;
    internal SisTratPipeHolder _fixedLastPipe;

    internal G4SisTratLevelConfig tutorialLevelConfig;
    /// <summary>
    /// Grid pipes indexed by ID, so _pipesList[id].ID equals id.
    /// </summary>
    internal List<SisTratPipeHolder> _pipesList;

    /// <summary>
    /// Invoked by PipeFillFailed during a dialogue in place of damage.
    /// </summary>
    internal System.Action onDialogueFail;
    #endregion
    #endregion
    /// <summary>
    /// Undoes the downstream link of a pipe: the pipe it fed is disconnected and its ToID cleared.
    /// Ordinary pipes also forget their source, while types from Bombeamento upward keep FromID.
    /// </summary>
    public void ReleaseConnection(int id)
    {
        if (_pipesList[id].ToID > -1)
        {
            _pipesList[_pipesList[id].ToID].SetConnection(false, -1);

            _pipesList[id].ToID = -1;
        }

        if (_pipesList[id].type < PipeType.Bombeamento)
        {
            _pipesList[id].FromID = -1;
        }
    }
    /// <summary>
    /// Recomputes the outgoing link of pipe id from its openings and those of its neighbours, using
    /// FromID to tell the inflow side from the outflow side. Neighbour ids follow the row-major
    /// layout of CreateStructure: up is id - Collums, down is id + Collums.
    /// </summary>
    public void UpdateConnections(int id, bool original = true)
    {
        // Cleared first, so a pipe that no longer matches any neighbour ends up with no downstream
        // link and the recursion below stops at it.
        _pipesList[id].ToID = -1;

        // Cell Collums - 1 is the top-right cell under the outlet, so it never links to grid
        // neighbours. It only closes the system, and only when it opens upward and its upstream
        // pipe is connected.
        if (id == Collums - 1) // Último
        {
            if (_pipesList[id].FromID > -1 && _pipesList[_pipesList[id].FromID].IsConnected)
            {
                if (_pipesList[id].ConnectedToTop)
                {
                    _fixedLastPipe.SetConnection(true, id);

                    _pipesList[id].ToID = _fixedLastPipe.ID;

                    _pipesList[_pipesList[id].FromID].ToID = id;

                    SystemCompleted();
                }
            }
            return;
        }
        else
        {
            // Top
            if (_pipesList[id].ConnectedToTop && id - Collums > -1 && _pipesList[id - Collums].ConnectedToBottom)
            {
                // For each open, matching neighbour: if it is not the pipe feeding this one, it
                // becomes the downstream ToID; if it is, the feeder's ToID is pointed back here.
                // Checks run top, bottom, left, right with no else, so a later match overwrites an
                // earlier ToID.
                if (_pipesList[id].FromID != id - Collums)
                {
                    _pipesList[id].ToID = id - Collums;
                }
                else
                {
                    _pipesList[id - Collums].ToID = id;
                }

            }
            // Bottom
            if (_pipesList[id].ConnectedToBottom && id + Collums < _pipesList.Count && _pipesList[id + Collums].ConnectedToTop)
            {
                if (_pipesList[id].FromID != id + Collums)
                {
                    _pipesList[id].ToID = id + Collums;
                }
                else
                {
                    _pipesList[id + Collums].ToID = id;
                }

            }
            // Left
            if (_pipesList[id].ConnectedToLeft && id % Collums > 0 && _pipesList[id - 1].ConnectedToRight)
            {
                // The id % Collums > 0 test above stops a left-column cell from linking to the
                // last cell of the previous row; with 4 columns, cell 4 does not join cell 3.
                if (_pipesList[id].FromID != id - 1)
                {
                    _pipesList[id].ToID = id - 1;
                }
                else
                {
                    _pipesList[id - 1].ToID = id;
                }

            }
            // Right
            if (_pipesList[id].ConnectedToRight && id + 1 < _pipesList.Count && (id + 1) % Collums > 0 && _pipesList[id + 1].ConnectedToLeft)
            {
                // (id + 1) % Collums > 0 does the same on the right: with 4 columns, cell 7 does
                // not join cell 8, the first cell of the next row.
                if (_pipesList[id].FromID != id + 1)
                {
                    _pipesList[id].ToID = id + 1;
                }
                else
                {
                    _pipesList[id + 1].ToID = id;
                }
            }
        }


        // The chosen neighbour is marked connected with this pipe as its source and then processed
        // the same way. A single call therefore walks the whole chain downstream until a pipe has
        // no onward link or the top-right cell is reached.
        if (_pipesList[id].ToID > -1)
        {
            _pipesList[_pipesList[id].ToID].SetConnection(true, id);

            UpdateConnections(_pipesList[id].ToID, false);
        }
    }

    /// <summary>
    /// Stops the looping water sound before reporting success, then either hands control to the
    /// dialogue or grades the stage.
    /// </summary>
    public void SystemCompleted()
    {
        AudioManager.Stop(audioSourceID);
        AudioManager.PlayOneShot(AudioEvent.G1_Success);
        if (GameController.IsOnDialoge)
        {
            if(onDialogueFineshed != null)
            {
                onDialogueFineshed();
            }
            else
            {
                // With no dialogue callback, the tutorial board is shown full by filling the chain
                // of links from pipe 0.
                SetPipeFineshedTutorial(_pipesList[0]);
            }
        }
        else
        {
            _fixedLastPipe.IsConnected = true;
            _fixedLastPipe.rtImgsHolder.localScale = Vector3.one;

            // FillCurrentPipe re-reads _fillDuration every frame, so dropping it here also speeds
            // up the pipe already filling and the remaining ones, until FadePipe sees the outlet
            // filled.
            _fillDuration = _fillDurationOnComplete;

            int specialfilled = 0;

            // Sums how full the inlet and each generated path pipe are at this instant.
            // selectedPipesID is written only by CreateStage; CreateStageTutorial keeps its path
            // in a local.
            float filledPipesOverfill = 0;
            filledPipesOverfill += _fixedFirstPipe.imgToFill.fillAmount;

            foreach (var id in selectedPipesID)
            {
                filledPipesOverfill += _pipesList[id].imgToFill.fillAmount;

            }

            for (int i = 0; i < _pipesList.Count; i++)
            {
                // Any pipe whose type is at or above Bombeamento counts as special; connected ones
                // are tallied before SetFinish runs on every pipe. Only a tally equal to
                // SpecialPipes wins, so reaching the outlet while skipping a special still fails
                // the stage.
                specialfilled += _pipesList[i].type >= PipeType.Bombeamento && _pipesList[i].IsConnected ? 1 : 0;
                _pipesList[i].SetFinish();
            }

            if (specialfilled == SpecialPipes)
            {
                // The inlet plus every path pipe count once each, and percentage is the share of
                // that capacity still empty at completion. A 9-pipe path gives 10; if the fills
                // sum to 4, the overflow is 6 and percentage is 60, so an earlier finish gives a
                // larger percentage.
                int totalPipesFilled = selectedPipesID.Count + 1;
                float pipesOverflow = totalPipesFilled - filledPipesOverfill;
                float percentage = pipesOverflow * 100 / totalPipesFilled;

                NextStage(true, percentage);

            }
            else
            {
                PipeFillFailed();
            }
        }
    }

    /// <summary>
    /// Recursively fills every connected pipe along ToID until reaching the fixed last pipe.
    /// A ToID of -1 on a connected pipe would index out of range.
    /// </summary>
    private void SetPipeFineshedTutorial(SisTratPipeHolder pipe)
    {
        if (pipe.IsConnected)
        {
            pipe.SetFill(1);
            if (IsFixedLastPipe(pipe.ToID))
            {
                _fixedLastPipe.SetFill(1);
            }
            else
            {
                SetPipeFineshedTutorial(_pipesList[pipe.ToID]);
            }
        }
    }
    public bool IsFixedFirstPipe(int id)
    {
        return id == _fixedFirstPipe.ID;
    }
    public bool IsFixedLastPipe(int id)
    {
        return id == _fixedLastPipe.ID;
    }
    /// <summary>
    /// Finds which pipe feeds id and returns its id, or -1. Out-of-range ids, and pipes with no
    /// connected matching neighbour, give -1.
    /// </summary>
    public int GetFromConnection(int id)
    {
        try
        {
            if (id < _pipesList.Count && id > -1) // ID existe
            {
                // Cell 0 sits under the inlet and is fed only by it. A shared opening is not
                // enough: the inlet's fill origin must point the same way, and the grid neighbours
                // of cell 0 are never considered.
                if (id == 0)
                {
                    if (_pipesList[id].ConnectedToTop && _fixedFirstPipe.ConnectedToBottom && _fixedFirstPipe.fillOriginVertical == FillOriginVertical.top)
                    {
                        return ValidateFromID(_fixedFirstPipe.ID);
                    }
                    else if (_pipesList[id].ConnectedToBottom && _fixedFirstPipe.ConnectedToTop && _fixedFirstPipe.fillOriginVertical == FillOriginVertical.bottom)
                    {
                        return ValidateFromID(_fixedFirstPipe.ID);
                    }
                    else if (_pipesList[id].ConnectedToLeft && _fixedFirstPipe.ConnectedToRight && _fixedFirstPipe.fillOriginHorizontal == FillOriginHorizontal.left)
                    {
                        return ValidateFromID(_fixedFirstPipe.ID);
                    }
                    else if (_pipesList[id].ConnectedToRight && _fixedFirstPipe.ConnectedToLeft && _fixedFirstPipe.fillOriginHorizontal == FillOriginHorizontal.right)
                    {
                        return ValidateFromID(_fixedFirstPipe.ID);
                    }
                }
                else
                {
                    // Top
                    if (_pipesList[id].ConnectedToTop && id - Collums > -1 && _pipesList[id - Collums].ConnectedToBottom && _pipesList[id - Collums].IsConnected)
                    {

                        // Neighbours are tried top, bottom, left, right through else-if, so the
                        // first connected match wins, unlike UpdateConnections, where the last one
                        // does. The same row-wrap guards apply.
                        return ValidateFromID(id - Collums);
                    }
                    // Bottom
                    else if (_pipesList[id].ConnectedToBottom && id + Collums < _pipesList.Count && _pipesList[id + Collums].ConnectedToTop && _pipesList[id + Collums].IsConnected)
                    {

                        return ValidateFromID(id + Collums);
                    }
                    // Left
                    else if (_pipesList[id].ConnectedToLeft && id % Collums > 0 && _pipesList[id - 1].ConnectedToRight && _pipesList[id - 1].IsConnected)
                    {

                        return ValidateFromID(id - 1);
                    }
                    // Right
                    else if (_pipesList[id].ConnectedToRight && id + 1 < _pipesList.Count && (id + 1) % Collums > 0 && _pipesList[id + 1].ConnectedToLeft && _pipesList[id + 1].IsConnected)
                    {

                        return ValidateFromID(id + 1);
                    }
                }
            }
        }
        catch (System.NullReferenceException e)
        {
            // A NullReferenceException while reading pipes is logged with the id and turns into
            // the -1 below instead of propagating.
            Debug.Log("ID: " + id + " -> " + e.Message);
        }

        return -1;
    }
    /// <summary>
    /// Re-reads the prefab array on each call. Types below Bombeamento share two arts: types above
    /// Curva use entry 1 and the rest use entry 0. Other types index the array at (int)pipe - 4.
    /// </summary>
    public SisTratImgsHolder GetTubeArts(PipeType pipe)
    {
        _pipesPrefabs = GetComponentInChildren<SisTratImgsHolderPrefab>().pipesPrefabs;

        if (pipe < PipeType.Bombeamento)
        {
            return pipe > PipeType.Curva ? _pipesPrefabs[1] : _pipesPrefabs[0];
        }

        return _pipesPrefabs[(int)pipe - 4];
    }

    /// <summary>
    /// Callers run DestroyGame first, as NextStage does, because CreateStructure replaces
    /// _rtPipeHolderTemp and _pipesList without destroying the previous ones. It also relies on the
    /// _pathFinder cached by LoadGame.
    /// </summary>
    public void CreateStage()
    {
        // Each stage starts at the configured per-pipe fill time; 0.1 s is the fast rate
        // SystemCompleted switches to once the outlet is reached.
        _fillDurationOnComplete = 0.1f;
        _fillDuration = FillDuration;

        CreateStructure();

        // -1 lets the path finder choose the path. The code below treats consecutive entries of
        // stepsRegister as neighbouring grid cells.
        selectedPipesID = _pathFinder.GetPath(Collums, Rows, Steps, -1).stepsRegister;


        #region Pipe Placement

        // Preenche o background para o path
        for (int id = 0; id < Collums * Rows; id++)
        {
            if (!selectedPipesID.Contains(id)) // Verifica se e caminho ou background
            {
                // Random.Range with ints excludes its upper bound, so off-path cells get a random
                // type from 0 to 5.
                _pipesList[id].Init((PipeType)Random.Range(0, 6));
            }
        }

        // Alocação de tipos no caminho
        for (int i = 0; i < selectedPipesID.Count; i++)
        {
            // Bombeamento works as an undecided marker: only the straight cases below replace it
            // with a type that compares lower, and anything still undecided becomes a random type
            // from 2 to 5 at the end.
            PipeType currentPipeType = PipeType.Bombeamento;

            int currID = selectedPipesID[i];

            int previousID = 0;
            int nextID = 0;

            // Reta vertical ou reta horizontal
            if (i > 0 && i < selectedPipesID.Count - 1)
            {
                // Próximo de si
                nextID = selectedPipesID[i + 1];

                // Anterior a si
                previousID = selectedPipesID[i - 1];

                // Vertical
                // se for acima && proximo for acima
                if (previousID + Collums == currID && currID + Collums == nextID)
                {
                    // A step of ±Collums is vertical travel, which this code pairs with
                    // PipeType.Horizontal, while ±1 steps get PipeType.Vertical. With 4 columns,
                    // path 1, 5, 9 gives Horizontal at 5 and path 4, 5, 6 gives Vertical at 5; a
                    // turn such as 4, 5, 9 matches nothing.
                    currentPipeType = PipeType.Horizontal;
                }
                // se for abaixo && proximo for abaixo
                else if (previousID - Collums == currID && currID - Collums == nextID)
                {
                    currentPipeType = PipeType.Horizontal;
                }
                // Horizontal
                // se for direita && proximo for direita
                else if (previousID + 1 == currID && currID + 1 == nextID)
                {
                    currentPipeType = PipeType.Vertical;
                }
                // se for esquerda && proximo for esquerda
                else if (previousID - 1 == currID && currID - 1 == nextID)
                {
                    currentPipeType = PipeType.Vertical;
                }
            }
            else
            {
                #region Start and End pipes
                //first pipe
                if (i > 0)
                {
                    // This branch handles the final path entry, judged only by the step from the
                    // previous cell; the else below handles entry 0 using the step to the next
                    // cell. A horizontal step leaves the type undecided.
                    previousID = selectedPipesID[i - 1];

                    if (previousID + Collums == currID || previousID - Collums == currID)
                    {
                        currentPipeType = PipeType.Horizontal;
                    }
                }
                else
                {
                    nextID = selectedPipesID[i + 1];

                    if (currID + Collums == nextID || currID - Collums == nextID)
                    {
                        currentPipeType = PipeType.Horizontal;
                    }
                }
                #endregion
            }

            if (currentPipeType < PipeType.Bombeamento)
            {
                _pipesList[currID].Init(currentPipeType);
            }
            else
            {
                // Turns, and ends reached by a horizontal step, get a random type from 2 to 5.
                _pipesList[currID].Init((PipeType)Random.Range(2, 6));
            }
        }

        // Alocação de especiais no caminho
        List<PipeType> specialsPipesType = new List<PipeType>() { PipeType.Bombeamento, PipeType.Decantacao, PipeType.Cloracao, PipeType.Reservatorio, PipeType.Distribuicao };


        // Draws SpecialPipes distinct path positions by removing each pick from the pool. This
        // needs SpecialPipes no larger than the path length and no larger than the five listed
        // special types.
        List<int> pathsList = new List<int>();

        for (int i = 0; i < selectedPipesID.Count; i++) // Nova lista com elementos do caminho
        {
            pathsList.Add(i);
        }

        List<int> pathsRandomPositions = new List<int>();
        for (int i = 0; i < SpecialPipes; i++) // Seleciona aleatoriamente no caminho, posições para tipos especias
        {
            int randSelectPath = Random.Range(0, pathsList.Count);
            pathsRandomPositions.Add(pathsList[randSelectPath]);
            pathsList.RemoveAt(randSelectPath);
        }

        // Sorting makes the specials appear along the path in list order: the earliest chosen
        // position gets Bombeamento, the next gets Decantacao, and so on. Picks 6, 2, 4 become 2,
        // 4, 6.
        pathsRandomPositions = pathsRandomPositions.OrderBy(x => x).ToList(); // Organiza as posições de especiais

        for (int i = 0; i < SpecialPipes; i++) // Adiciona especiais no caminho pelos tipos
        {
            int indexPathPosition = selectedPipesID[pathsRandomPositions[i]];
            PipeType specialType = specialsPipesType[i];

            _pipesList[indexPathPosition].Init(specialType);
        }
        #endregion

        #region Fixed Pipes
        // The inlet takes id 999, outside the grid range, and sits one pipe height above cell 0 in
        // the spare top row that CreateStructure reserved. ValidateFromID accepts such ids without
        // a connection check.
        _fixedFirstPipe = CreateTube(
                                     999,
                                     _pipesList[0].rtHolder.anchoredPosition + _pipesList[0].rtHolder.sizeDelta.y * Vector2.up
                                     );
        _fixedFirstPipe.name = "[First] " + _fixedFirstPipe.name;

        _fixedFirstPipe.Init(PipeType.Vertical);

        // The outlet takes id 1000 and sits one pipe height above the top-right cell, Collums - 1.
        _fixedLastPipe = CreateTube(
                                     1000,
                                     _pipesList[Collums - 1].rtHolder.anchoredPosition + _pipesList[Collums - 1].rtHolder.sizeDelta.y * Vector2.up
                                     );
        _fixedLastPipe.name = "[Last] " + _fixedLastPipe.name;


        _fixedLastPipe.Init(PipeType.Vertical);

        // With five specials, the outlet shows the sprite loaded from Resources, hides its mask
        // and is preset just under full.
        if (SpecialPipes > 4)
        {
            _fixedLastPipe.imgArt.sprite = Resources.Load(
                "ArtsContents/MiniGames/G4 - Sistema de Tratamento/Textures/Etapas/Construcoes/TEX_G4_06_Residencias",
                typeof(Sprite))
                as Sprite;
            _fixedLastPipe.imgMask.gameObject.SetActive(false);
            _fixedLastPipe.SetFill(0.99f);
        }
        #endregion
        // The holder was created at alpha 0, so the board fades in; filling starts at once rather
        // than after the fade.
        FadePipeHolder(true, () => { });

        // The handle is kept so StopRoutines and DeleteTutorialStructure can stop the routine.
        _fillPipesRoutine = StartCoroutine(FillPipes());

        KinectRaycastStatus(true);
    }

    /// <summary>
    /// Tutorial variant of CreateStage: forcedIndex goes to the path finder, and indexSpecialPipes
    /// holds path positions (not grid ids) for the specials in type order, so it needs at least
    /// SpecialPipes entries. It starts no audio or scoring and blocks every grid pipe.
    /// </summary>
    public void CreateStageTutorial(int forcedIndex = -1, List<int> indexSpecialPipes = null, bool fillPipes = false)
    {
        _fillDurationOnComplete = 0.1f;
        _fillDuration = FillDuration;

        CreateStructure();

        // A local, so the selectedPipesID field keeps whatever CreateStage last stored.
        var selectedPipesID = _pathFinder.GetPath(Collums, Rows, Steps, forcedIndex).stepsRegister;


        #region Pipe Placement

        // Preenche o background para o path
        for (int id = 0; id < Collums * Rows; id++)
        {
            if (!selectedPipesID.Contains(id)) // Verifica se e caminho ou background
            {
                _pipesList[id].Init((PipeType)Random.Range(0, 6));
            }
        }

        // Alocação de tipos no caminho
        for (int i = 0; i < selectedPipesID.Count; i++)
        {
            PipeType currentPipeType = PipeType.Bombeamento;

            int currID = selectedPipesID[i];

            int previousID = 0;
            int nextID = 0;

            // Reta vertical ou reta horizontal
            if (i > 0 && i < selectedPipesID.Count - 1)
            {
                // Próximo de si
                nextID = selectedPipesID[i + 1];

                // Anterior a si
                previousID = selectedPipesID[i - 1];

                // Vertical
                // se for acima && proximo for acima
                if (previousID + Collums == currID && currID + Collums == nextID)
                {
                    currentPipeType = PipeType.Horizontal;
                }
                // se for abaixo && proximo for abaixo
                else if (previousID - Collums == currID && currID - Collums == nextID)
                {
                    currentPipeType = PipeType.Horizontal;
                }
                // Horizontal
                // se for direita && proximo for direita
                else if (previousID + 1 == currID && currID + 1 == nextID)
                {
                    currentPipeType = PipeType.Vertical;
                }
                // se for esquerda && proximo for esquerda
                else if (previousID - 1 == currID && currID - 1 == nextID)
                {
                    currentPipeType = PipeType.Vertical;
                }
            }
            else
            {
                #region Start and End pipes
                //first pipe
                if (i > 0)
                {
                    previousID = selectedPipesID[i - 1];

                    if (previousID + Collums == currID || previousID - Collums == currID)
                    {
                        currentPipeType = PipeType.Horizontal;
                    }
                }
                else
                {
                    nextID = selectedPipesID[i + 1];

                    if (currID + Collums == nextID || currID - Collums == nextID)
                    {
                        currentPipeType = PipeType.Horizontal;
                    }
                }
                #endregion
            }

            if (currentPipeType < PipeType.Bombeamento)
            {
                _pipesList[currID].Init(currentPipeType);
            }
            else
            {
                _pipesList[currID].Init((PipeType)Random.Range(2, 6));
            }
        }

        // Alocação de especiais no caminho
        List<PipeType> specialsPipesType = new List<PipeType>() { PipeType.Bombeamento, PipeType.Decantacao, PipeType.Cloracao, PipeType.Reservatorio, PipeType.Distribuicao };


        List<int> pathsRandomPositions = new List<int>();
        pathsRandomPositions.AddRange(selectedPipesID);

        for (int i = 0; i < SpecialPipes; i++) // Adiciona especiais no caminho pelos tipos
        {
            int indexPathPosition = indexSpecialPipes[i];
            PipeType specialType = specialsPipesType[i];

            _pipesList[pathsRandomPositions[indexPathPosition]].Init(specialType);
        }
        #endregion

        #region Fixed Pipes
        _fixedFirstPipe = CreateTube(
                                     999,
                                     _pipesList[0].rtHolder.anchoredPosition + _pipesList[0].rtHolder.sizeDelta.y * Vector2.up
                                     );
        _fixedFirstPipe.name = "[First] " + _fixedFirstPipe.name;


        _fixedFirstPipe.Init(PipeType.Vertical);

        _fixedLastPipe = CreateTube(
                                     1000,
                                     _pipesList[Collums - 1].rtHolder.anchoredPosition + _pipesList[Collums - 1].rtHolder.sizeDelta.y * Vector2.up
                                     );
        _fixedLastPipe.name = "[Last] " + _fixedLastPipe.name;


        _fixedLastPipe.Init(PipeType.Vertical);

        if (SpecialPipes > 4)
        {
            _fixedLastPipe.imgArt.sprite = Resources.Load(
                "ArtsContents/MiniGames/G4 - Sistema de Tratamento/Textures/Etapas/Construcoes/TEX_G4_06_Residencias",
                typeof(Sprite))
                as Sprite;
            _fixedLastPipe.imgMask.gameObject.SetActive(false);
            _fixedLastPipe.SetFill(0.99f);
        }
        #endregion
        FadePipeHolder(true, () => { });

        KinectRaycastStatus(true);

        // Every grid pipe is blocked; the fixed pipes are not in _pipesList and stay untouched.
        foreach (var item in _pipesList)
        {
            item.isBlocked = true;
        }

        if (fillPipes)
        {
            _fillPipesRoutine = StartCoroutine(FillPipesTutorial());
        }
        else
        {
            // Without the fill routine, the inlet is filled immediately and the links
            // FillPipesTutorial would set are made by hand, leaving the board ready for
            // UpdateConnections.
            _fixedFirstPipe.SetFill(1);

            _fixedFirstPipe.ToID = _pipesList[0].ID;
            _fixedLastPipe.FromID = _pipesList[Collums - 1].ID;

            _currentPipe = _fixedFirstPipe;
            _currentPipe.IsConnected = true;
            _currentPipe.rtImgsHolder.localScale = Vector3.one;

            _currentPipe.SetWaterFlow();


            _pipesList[0].FromID = _fixedFirstPipe.ID;
            _pipesList[Collums - 1].ToID = _fixedLastPipe.ID;

            if (_pipesList[0].type >= PipeType.Bombeamento)
            {
                _pipesList[0].SetConnection(true, _fixedFirstPipe.ID);
            }


        }
    }

    /// <summary>
    /// Stops any tutorial fill and fades the board out, after which DestroyGame removes it.
    /// </summary>
    public void DeleteTutorialStructure()
    {
        if (_fillPipesRoutine != null)
        {
            StopCoroutine(_fillPipesRoutine);
        }
        FadePipeHolder(false, DestroyGame);
    }
    #region Methods
    #region Overrides
    /// <summary>
    /// One-time setup that caches the child path finder, pipe prefabs and raycaster, which
    /// CreateStage, GetTubeArts and KinectRaycastStatus rely on, so it must run before StartGame.
    /// </summary>
    public override void LoadGame()
    {
        currentGameID = 3;
        base.LoadControllers();

        this.score = new ScoreManager(new ScoreConfig(4.2f, 5, 70, 90, true), this);

        if (debug.isDebugging)
        {
            debug.Image.gameObject.SetActive(true);
        }
        _pathFinder = GetComponentInChildren<SisTratPathFinder>();
        _pipesPrefabs = GetComponentInChildren<SisTratImgsHolderPrefab>().pipesPrefabs;
        _kinectHands = GetComponentInChildren<SisTratRaycaster>();
        _kinectHands.Init();
    }

    /// <summary>
    /// The level argument is not read; stage data comes from CurrentLevelConfig.
    /// </summary>
    public override void StartGame(int level = 1)
    {
        CreateStage();
        score.Start();
    }

    public override void PauseGame(bool pause)
    {

    }

    public override void StopGame()
    {

    }

    /// <summary>
    /// At zero health the game ends and the controller deactivates itself; PipeFillFailed checks
    /// Health afterwards, so no new stage is built.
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
    /// <summary>
    /// The handle is cleared after stopping, so a second call leaves the coroutine alone;
    /// raycasting is turned off on every call.
    /// </summary>
    internal void StopRoutines()
    {
        if(_fillPipesRoutine != null)
        {
            StopCoroutine(_fillPipesRoutine);
            _fillPipesRoutine = null;
        }
        KinectRaycastStatus(false);
    }

    #region Create Stage

    /// <summary>
    /// Carrega o layout estrutura do fluxo
    /// </summary>
    private void CreateStructure()
    {
        // Lays out Rows × Collums pipes row by row, so cell id equals row * Collums + column, with
        // row 0 at the top; with 4 columns, cell 6 is row 1, column 2.
        _pipesList = new List<SisTratPipeHolder>();

        pipeReference.gameObject.SetActive(true);

        int id = 0;

        Vector2 pipeSize = pipeReference.rtHolder.sizeDelta;

        // Row 0 starts one pipe height down, leaving y = 0 for the fixed pipes placed above cells
        // 0 and Collums - 1.
        Vector2 pos = new Vector2(0, -pipeSize.y);
        _rtPipeHolderTemp = "#Pipes Holder".New<RectTransform>(canvasController.GameCanvas.RectTransform);

        _rtPipeHolderTemp.gameObject.AddComponent<CanvasGroup>().alpha = 0;

        // Rows + 1 rows tall, to include that spare top row.
        _rtPipeHolderTemp.sizeDelta = new Vector2(pipeSize.x * Collums, pipeSize.y * (Rows + 1));

        // The first pipesScale entry whose Rows matches sets the holder's vertical position and
        // uniform scale.
        G4SisTratPipeScalation scalation = pipesScale.FirstOrDefault((x) => x.Rows == Rows);

        _rtPipeHolderTemp.localPosition = new Vector2(_rtPipeHolderTemp.localPosition.x,scalation.YPosition);
        _rtPipeHolderTemp.localScale = new Vector3(scalation.Scale,scalation.Scale,0);

        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Collums; j++)
            {
                var item =
                CreateTube(
                    id,
                    pos
                    );

                _pipesList.Add(item);

                id += 1;

                pos.x += pipeSize.x;
            }

            pos.x = 0;
            pos.y -= pipeSize.y;
        }

        _rtPipeHolderTemp.gameObject.SetLayerMask("UI");
        // The clones were made while the template was active; turning it off afterwards leaves
        // only the clones visible.
        pipeReference.gameObject.SetActive(false);
    }
    /// <summary>
    /// Cria o obj cano.
    /// </summary>
    private SisTratPipeHolder CreateTube(int id, Vector2 pos)
    {
        // Clones pipeReference under _rtPipeHolderTemp at pos, so the holder must already exist.
        // Images start at 0.8 scale, and the fixed pipes are set back to full scale when water
        // reaches them.
        var item = Instantiate(pipeReference);

        item.name = "Pipe " + id;

        item.ID = id;

        item.rtHolder.gameObject.SetParentAndZero(_rtPipeHolderTemp);

        item.rtHolder.anchoredPosition = pos;
        item.rtImgsHolder.localScale = Vector3.one * 0.8f;

        return item;
    }
    #endregion

    #region Routines
    /// <summary>
    /// Runs the water for one stage: it links the inlet to cell 0 and cell Collums - 1 to the
    /// outlet, fills the inlet, then follows ToID one pipe at a time, each pipe taking
    /// _fillDuration. The player has until the current pipe is full to connect the next one; if the
    /// next pipe is not connected by then, the stage fails.
    /// </summary>
    private IEnumerator FillPipes()
    {
        audioSourceID = AudioManager.PlayLoop(AudioEvent.G4_FillWater);
        _fixedFirstPipe.ToID = _pipesList[0].ID;
        _fixedLastPipe.FromID = _pipesList[Collums - 1].ID;

        _currentPipe = _fixedFirstPipe;
        _currentPipe.IsConnected = true;
        
        _currentPipe.rtImgsHolder.localScale = Vector3.one;
        _currentPipe.SetWaterFlow();


        _pipesList[0].FromID = _fixedFirstPipe.ID;
        _pipesList[Collums - 1].ToID = _fixedLastPipe.ID;

        _pipesList[0].SpinPipe(true,true);

        // A special at cell 0 is connected to the inlet straight away.
        if (_pipesList[0].type >= PipeType.Bombeamento)
        {
            _pipesList[0].SetConnection(true, _fixedFirstPipe.ID);
        }


        yield return FillCurrentPipe();

        // After the inlet, ToID is 0, so this checks cell 0.
        if (_pipesList[_currentPipe.ToID].IsConnected)
        {
            bool connected = true;

            while (connected)
            {
                if (_currentPipe.ToID != _fixedLastPipe.ID)
                {
                    _currentPipe = _pipesList[_currentPipe.ToID];

                    yield return FillCurrentPipe();

                    // The walk continues only while ToID points at a connected grid pipe; -1 or an
                    // id past the grid ends it.
                    connected = _currentPipe.ToID > -1 && _currentPipe.ToID < _pipesList.Count && _pipesList[_currentPipe.ToID].IsConnected;
                }
                else
                {
                    connected = false;
                    break;
                }
                
            }

            // Recomputed after the loop: an outlet link counts as connected; otherwise the next
            // grid pipe must be connected.
            if (_currentPipe.ToID != _fixedLastPipe.ID)
            {
                connected = _currentPipe.ToID > -1 && _pipesList[_currentPipe.ToID].IsConnected;
            }
            else
            {
                connected = _currentPipe.ToID > -1;
            }

            if (connected)
            {
                _currentPipe = _fixedLastPipe;

                if (_currentPipe.type == PipeType.Vertical)
                {
                    _currentPipe.FromID = _fixedLastPipe.ID + 1;
                }

                _currentPipe.SetWaterFlow();

                yield return FillCurrentPipe();
            }
            else
            {
                // The pipe where the water stopped turns red before the failure is handled.
                _currentPipe.imgArt.color = Color.red;

                PipeFillFailed();
            }
        }
        else
        {
            _currentPipe.imgArt.color = Color.red;

            PipeFillFailed();
        }
    }

    /// <summary>
    /// The same walk as FillPipes without the looping sound, used for the tutorial board.
    /// </summary>
    private IEnumerator FillPipesTutorial()
    {
        _fixedFirstPipe.ToID = _pipesList[0].ID;
        _fixedLastPipe.FromID = _pipesList[Collums - 1].ID;

        _currentPipe = _fixedFirstPipe;
        _currentPipe.IsConnected = true;

        _currentPipe.rtImgsHolder.localScale = Vector3.one;
        _currentPipe.SetWaterFlow();

        _pipesList[0].FromID = _fixedFirstPipe.ID;
        _pipesList[Collums - 1].ToID = _fixedLastPipe.ID;

        _pipesList[0].SpinPipe(true, true);

        if (_pipesList[0].type >= PipeType.Bombeamento)
        {
            _pipesList[0].SetConnection(true, _fixedFirstPipe.ID);
        }


        yield return FillCurrentPipe();

        if (_pipesList[_currentPipe.ToID].IsConnected)
        {
            bool connected = true;

            while (connected)
            {
                if (_currentPipe.ToID != _fixedLastPipe.ID)
                {
                    _currentPipe = _pipesList[_currentPipe.ToID];

                    yield return FillCurrentPipe();

                    connected = _currentPipe.ToID > -1 && _currentPipe.ToID < _pipesList.Count && _pipesList[_currentPipe.ToID].IsConnected;
                }
                else
                {
                    connected = false;
                    break;
                }

            }

            if (_currentPipe.ToID != _fixedLastPipe.ID)
            {
                connected = _currentPipe.ToID > -1 && _pipesList[_currentPipe.ToID].IsConnected;
            }
            else
            {
                connected = _currentPipe.ToID > -1;
            }

            if (connected)
            {
                _currentPipe = _fixedLastPipe;

                if (_currentPipe.type == PipeType.Vertical)
                {
                    _currentPipe.FromID = _fixedLastPipe.ID + 1;
                }

                _currentPipe.SetWaterFlow();

                yield return FillCurrentPipe();
            }
            else
            {
                _currentPipe.imgArt.color = Color.red;

                PipeFillFailed();
            }
        }
        else
        {
            _currentPipe.imgArt.color = Color.red;

            PipeFillFailed();
        }
    }

    /// <summary>
    /// Ids at or beyond the grid size, which are the fixed pipes, pass unchecked; a grid id passes
    /// only if that pipe is connected. 999 is returned as is, while cell 3 gives -1 unless it is
    /// connected.
    /// </summary>
    private int ValidateFromID(int fromID)
    {
        if (fromID < _pipesList.Count ? _pipesList[fromID].IsConnected : true)
        {
            return fromID;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Animates _currentPipe from empty to full over _fillDuration seconds of TimeController time,
    /// re-reading the duration each frame. Clearing _keepFillingPipe ends it early without the
    /// final fill, and a duration of 0 skips the loop and fills at once.
    /// </summary>
    private IEnumerator FillCurrentPipe()
    {
        float t = 0;
        _keepFillingPipe = true;

        while (t < _fillDuration && _keepFillingPipe)
        {
            t += TimeController.deltaTime;

            _currentPipe.SetFill(t / _fillDuration);

            yield return null;
        }
        if (_keepFillingPipe)
            _currentPipe.SetFill(1);
    }

    /// <summary>
    /// Tablet builds skip the raycaster entirely, so only the Kinect version toggles it.
    /// </summary>
    internal void KinectRaycastStatus(bool isOn)
    {
        if (GameController.VersaoTablet)
        {
            return;
        }
        _kinectHands.Status(isOn);
    }

    /// <summary>
    /// During a dialogue only the fail callback runs. Otherwise damage is applied, and a stage is
    /// rebuilt only if the player survived, since TakeDamage ends the game at zero health.
    /// </summary>
    private void PipeFillFailed()
    {
        AudioManager.Stop(audioSourceID);
        AudioManager.PlayOneShot(AudioEvent.G1_Error);
        if (GameController.IsOnDialoge)
        {
            if(onDialogueFail != null)
            {
                onDialogueFail();
            }
        }
        else
        {
            TakeDamage(damageForFail);
            if (Health > 0)
            {
                NextStage(false);
            }
        }
    }

    /// <summary>
    /// Fades the board out, then rebuilds it or ends the game. A loss rebuilds with levelStage
    /// unchanged, so the same stage config is retried.
    /// </summary>
    private void NextStage(bool isWin, float percentage = 0)
    {
        StartCoroutine(FadePipe(false, isWin, () =>
        {
            if (isWin)
            {
                // Score is recorded only for wins, using the fill-based percentage, the last
                // stage's too.
                score.Scored(percentage);
                // In free mode, wins do not advance levelStage, so the same stage repeats.
                if (!LocalMonoBehaviour.GameManager.IsFreeMiniGame)
                {
                    levelStage += 1;

                    // After the third stage, when levelStage reaches 3, the board is faded again,
                    // destroyed and the end dialogue loaded instead of a new stage. Debugging
                    // skips this and keeps going on debug.Config.
                    if (levelStage > 2 && !debug.isDebugging)
                    {
                        StartCoroutine(FadePipe(false,isWin, () =>
                        {
                            DestroyGame();
                            GuideManager.LoadEndDialogue();
                        }));
                        return;
                    }
                }
            }

            DestroyGame();
            CreateStage();
        }));
    }
    #endregion

    #endregion

    #region Utils

    /// <summary>
    /// For wins, waits until the outlet reports full, then stops the fill routine and raycasting
    /// before fading; recall runs when the fade completes.
    /// </summary>
    private IEnumerator FadePipe(bool isOn, bool isWin, System.Action recall)
    {
        if (isWin)
        {
            yield return new WaitWhile(() => !_fixedLastPipe.IsFilled);
        }
        StopRoutines();

        FadePipeHolder(isOn, recall);
    }
    /// <summary>
    /// Tweens the CanvasGroup added in CreateStructure to alpha 1 or 0 over
    /// fadeBetweenStagesDuration and calls recall when the tween completes.
    /// </summary>
    internal void FadePipeHolder(bool isFadeIn, System.Action recall)
    {
        LeanTween.alphaCanvas(_rtPipeHolderTemp.GetComponent<CanvasGroup>(), isFadeIn ? 1 : 0, fadeBetweenStagesDuration).setOnComplete(recall);
    }
    /// <summary>
    /// Destroying the holder also removes every pipe parented under it, including the fixed ones.
    /// </summary>
    internal void DestroyGame()
    {
        if (_rtPipeHolderTemp)
            Destroy(_rtPipeHolderTemp.gameObject);

        _pipesList = new List<SisTratPipeHolder>();
        // Clearing this ends a running FillCurrentPipe loop before its final SetFill(1).
        _keepFillingPipe = false;
    }
    #endregion
}
