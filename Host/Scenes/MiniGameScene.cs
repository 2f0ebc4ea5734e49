/*
 * Builds the parts shared by the mini-game scenes and offers helpers to fill in the guide.
 * Build<TGuide> takes the game object from Managers.Build and adds the game canvas and the default
 * canvas under its CanvasController. It wires that controller and the status bar, pause, victory,
 * game-over and counter components to the objects made here. It returns a MiniGameScene holding
 * the game, the game canvas and the guide. A game's builder then calls Dialogue, Tutorial and
 * Step, and the first two hang their controllers under Guide, so Build has to run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The part every mini-game scene shares: the managers, the game canvas, the default canvas (status
    /// bar, pause, dialogue interface, victory, game over, countdown) and the guide. A game's builder adds
    /// its controller under Game and gives the guide its six dialogues and tutorials.
    /// </summary>
    internal sealed class MiniGameScene
    {
        /// <summary>
        /// Set only by Build. Dialogue and Tutorial read Guide, so on an instance made any other
        /// way they throw on the null guide.
        /// </summary>
        public GameController Game;
        public Transform GameCanvas;
        public GuideController Guide;

        public static MiniGameScene Build<TGuide>(ScenesName name) where TGuide : GuideController
        {
            var scene = new MiniGameScene { Game = Managers.Build(name) };
            CanvasController canvases = scene.Game.GetComponentInChildren<CanvasController>();
            // The game canvas is made first, so it is the earlier sibling of the default canvas.
            scene.GameCanvas = Ui.Canvas("Game Canvas", canvases.transform, CanvasType.gameCanvas).transform;
            Transform canvas = Ui.Canvas("Default Canvas", canvases.transform, CanvasType.defaultCanvas).transform;

            canvases.upperItens = Ui.Node("Upper Items", canvas);
            StatusBarUI bar = Ui.Add<StatusBarUI>("Status Bar", canvases.upperItens.transform);
            bar.imgBar = Ui.Picture("Health Bar", bar.transform);
            bar.imgDmgBar = Ui.Picture("Damage Bar", bar.transform);
            bar.txtPercentual = Ui.Label("Health", bar.transform, "100%");
            bar.dmgSpeed = 0.5f;

            CanvasPause pause = Ui.Add<CanvasPause>("Pause Canvas", canvas);
            // The pause button lives in its own Pause Items node, placed near the top-right corner
            // at (700, 480) from the canvas centre, apart from the menu holder that Grid lays out.
            canvases.pauseItens = Ui.Node("Pause Items", pause.transform);
            pause.btPause = Ui.Button("Pause", canvases.pauseItens.transform, "Pausar");
            ((RectTransform)canvases.pauseItens.transform).anchoredPosition = new Vector2(700, 480);
            pause.holder = Ui.Node("Pause Menu", pause.transform);
            pause.btContinue = Ui.Button("Pause Continue", pause.holder.transform, "Continuar");
            pause.btRestart = Ui.Button("Pause Restart", pause.holder.transform, "Reiniciar");
            pause.btMainMenu = Ui.Button("Pause Menu Button", pause.holder.transform, "Menu");
            pause.btMainMenu.gameObject.AddComponent<PauseButton>();
            // Below the level selection's buttons, so a Kinect hand held still after Menu clicks none of them.
            Ui.Grid(pause.holder.transform, -200);

            DialogueScenes.DialogueView(canvas);

            // Victory and game over start inactive. Grid still lays out their children, because it
            // counts inactive children too.
            CanvasVictory victory = Ui.Add<CanvasVictory>("Victory", canvas, false);
            Ui.Label("Victory Title", victory.transform, "Parabéns!");
            victory.score = Ui.Label("Victory Score", victory.transform);
            victory.stars = Enumerable.Range(1, 3).Select(i => Ui.Picture("Victory Star " + i, victory.transform)).ToList();
            victory.btnNext = Ui.Button("Victory Next", victory.transform, "Próximo");
            victory.btnRestart = Ui.Button("Victory Restart", victory.transform, "Reiniciar");
            victory.btnMainMenu = Ui.Button("Victory Menu", victory.transform, "Menu");
            Ui.Grid(victory.transform);
            canvases.gameWin = victory;

            CanvasGameOver gameOver = Ui.Add<CanvasGameOver>("Game Over", canvas, false);
            gameOver.title = Ui.Label("Game Over Title", gameOver.transform, "Fim de jogo");
            gameOver.score = Ui.Label("Game Over Score", gameOver.transform);
            gameOver.stars = Ui.Node("Game Over Stars", gameOver.transform);
            gameOver.btnNext = Ui.Button("Game Over Next", gameOver.transform, "Próximo");
            // Next is hidden but keeps its slot in the grid, so the column reads: title 440, score
            // 340, stars node 240, hidden Next 140, Restart 40 and Menu -60.
            gameOver.btnNext.gameObject.SetActive(false);
            gameOver.btnRestart = Ui.Button("Game Over Restart", gameOver.transform, "Reiniciar");
            gameOver.btnMainMenu = Ui.Button("Game Over Menu", gameOver.transform, "Menu");
            Ui.Grid(gameOver.transform);
            canvases.gameOver = gameOver;

            // The guide is a child of the game object with a plain Transform. Its counter is a UI
            // object on the default canvas and, as the last child made there, is drawn over
            // everything made on that canvas before it.
            scene.Guide = Ui.Child<TGuide>("Guide", scene.Game.gameObject);
            scene.Guide.references = new GuideGO();
            scene.Guide.counter = Ui.Add<StartGameCounterController>("Counter", canvas);
            // The holder starts inactive, and the counter's text is inside it.
            scene.Guide.counter.parent = Ui.Node("Counter Holder", scene.Guide.counter.transform, false);
            scene.Guide.counter.text = Ui.Label("Counter Text", scene.Guide.counter.parent.transform);
            return scene;
        }

        /// <summary>
        /// A dialogue of the guide, one line a string.
        /// </summary>
        public T Dialogue<T>(string name, params string[] lines) where T : DialogueController
        {
            // Each string becomes one DialogueData spoken by the narrator, with the shared box and
            // character sizes and no images. Two strings give two entries in that order; no
            // strings give an empty list.
            T dialogue = Ui.Child<T>(name, Guide.gameObject);
            dialogue.configs = new DialogueConfig();
            dialogue.dialogues = lines.Select(x => new DialogueData { Message = x, CharTalking = CharTalking.Narrador,
                BoxSize = BoxSize, CharSize = CharSize, Images = new DialogueImageLocation[0] }).ToList();
            return dialogue;
        }

        /// <summary>
        /// A tutorial of the guide with its tablet and Kinect steps.
        /// </summary>
        public T Tutorial<T>(string name, List<TutorialData> tablet, List<TutorialData> kinect) where T : TutorialController
        {
            // Both lists are stored by reference, so later changes to them show in the tutorial.
            T tutorial = Ui.Child<T>(name, Guide.gameObject);
            tutorial.configs = new TutorialConfig();
            tutorial.tutoriaisTablet = tablet;
            tutorial.tutoriaisKinect = kinect;
            return tutorial;
        }

        public static TutorialData Step(string message, params TutorialEventsType[] events)
        {
            // Events keep their argument order. A call with no events passes an empty array, not
            // null.
            return new TutorialData { Message = message, CharTalking = CharTalking.Narrador, BoxSize = BoxSize, CharSize = CharSize,
                Images = new DialogueImageLocation[0], Events = events };
        }

        /// <summary>
        /// Shared by Dialogue and Step: a 1400x300 text box and a 300x300 character.
        /// </summary>
        static readonly Vector2 BoxSize = new Vector2(1400, 300), CharSize = new Vector2(300, 300);
    }
}
