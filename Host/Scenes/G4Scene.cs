/*
 * Builds the water-treatment pipe puzzle scene. It registers the residences sprite when missing,
 * takes the shared frame, and configures the pipe controller with level tables, per-row scaling,
 * timings, a pipe template, the images of seven pipe kinds, a path finder and a raycaster with a
 * hand follower. Guide then adds the dialogues and the two tutorials with their event controllers.
 * PipeText sits on the template, so each copy made from it writes its own pipe's grid place, type,
 * open sides, joined state and fill. Under the sensor it also reads hover or selection by
 * comparing the selection image's colour with Hover and Selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using E = TutorialEventsType;

namespace Host
{
    /// <summary>
    /// SCN_G4_SistemaDeTratamento: the shared mini-game part, the pipe controller with its level configs,
    /// pipe template, pipe images, path finder and raycaster, and the guide's dialogues and tutorials.
    /// </summary>
    internal static class G4Scene
    {
        /// <summary>
        /// The raycaster paints with these colours, and PipeText compares against the same two
        /// fields, so the two stay in step.
        /// </summary>
        static readonly Color Hover = new Color(1, 0.9f, 0.3f), Selection = Color.green;
        const string Residencias = "ArtsContents/MiniGames/G4 - Sistema de Tratamento/Textures/Etapas/Construcoes/TEX_G4_06_Residencias";

        public static void Build()
        {
            // Registered only when a Sprite lookup at that path returns null, so a second Build
            // keeps the first registration.
            if (Resources.Load(Residencias, typeof(Sprite)) == null) Resources.Register(Residencias, Art.Sprite("TEX_G4_06_Residencias"));
            MiniGameScene scene = MiniGameScene.Build<SisTratGuide>(ScenesName.SCN_G4_SistemaDeTratamento);

            var game = Ui.Child<G4SistTratamentoController>("Sistema de Tratamento", scene.Game.gameObject);
            game.debug = new G4SistTratamentoController.DebugConfig();
            // Both input modes share one list. Stage takes columns, rows, steps, special pipes and
            // fill duration. For example, the last stage of Nível 3 has 5 columns, 5 rows, 12
            // steps, 5 special pipes and a fill duration of 12.
            game.mobileLevelsConfig = game.kinectLevelsConfig = new List<G4SisTratConfig>
            {
                Level("Nível 1", Stage(3, 3, 4, 2, 20), Stage(3, 3, 6, 3, 20), Stage(3, 3, 6, 3, 15)),
                Level("Nível 2", Stage(4, 3, 5, 3, 18), Stage(4, 3, 7, 4, 15), Stage(4, 4, 9, 4, 15)),
                Level("Nível 3", Stage(4, 4, 9, 4, 15), Stage(5, 4, 10, 5, 12), Stage(5, 5, 12, 5, 12)),
                Level("Nível livre", Stage(4, 4, 9, 4, 12), Stage(4, 4, 9, 4, 12), Stage(4, 4, 9, 4, 12))
            };
            // Stages use 3, 4 or 5 rows, and each count has one entry. More rows give a smaller
            // scale and a higher Y: 3 rows use 1.6 at 300, 5 rows use 1.1 at 400.
            game.pipesScale = new List<G4SisTratPipeScalation>
            {
                new G4SisTratPipeScalation { Rows = 3, Scale = 1.6f, YPosition = 300 },
                new G4SisTratPipeScalation { Rows = 4, Scale = 1.3f, YPosition = 350 },
                new G4SisTratPipeScalation { Rows = 5, Scale = 1.1f, YPosition = 400 }
            };
            game.delayBetweenStages = 1;
            game.fadeBetweenStagesDuration = 0.5f;
            game.damageForFail = 0.25f;
            // The template lives on the game canvas, so its images draw there.
            game.pipeReference = Pipe(scene.GameCanvas);

            var images = Ui.Child<SisTratImgsHolderPrefab>("Pipe Images", game.gameObject);
            // Each of the seven kinds loads three sprites named from the kind. For example,
            // "Curva" loads TEX_G4_Curva, TEX_G4_Curva_Agua and TEX_G4_Curva_Mascara. Every kind
            // uses the same onePos of (0, 100).
            images.pipesPrefabs = new[] { "Reto", "Curva", "Bombeamento", "Decantacao", "Cloracao", "Reservatorio", "Distribuicao" }
                .Select(x => new SisTratImgsHolder { sprArt = Art.Sprite("TEX_G4_" + x), sprWater = Art.Sprite("TEX_G4_" + x + "_Agua"),
                    sprMask = Art.Sprite("TEX_G4_" + x + "_Mascara"), onePos = new Vector2(0, 100) }).ToArray();
            Ui.Child<SisTratPathFinder>("Path Finder", game.gameObject);

            var raycaster = Ui.Child<SisTratRaycaster>("Raycaster", game.gameObject);
            raycaster.colorHover = Hover;
            raycaster.colorSelection = Selection;
            // A 2 is given as the raycaster's default selection timer.
            raycaster.selectionTimerDefault = 2;
            // The follower is built on the raycaster's object and uses the camera of this scene's
            // canvas.
            raycaster.follower = KinectHandsScene.Build(raycaster.gameObject, KinectHandsScene.CanvasCamera(scene));
            raycaster.animator = raycaster.GetComponent<Animator>();

            Guide(scene);
        }

        static G4SisTratConfig Level(string name, params G4SisTratLevelConfig[] stages)
        {
            return new G4SisTratConfig { Name = name, Config = stages.ToList() };
        }

        static G4SisTratLevelConfig Stage(int collums, int rows, int steps, int specialPipes, float fillDuration)
        {
            return new G4SisTratLevelConfig { Collums = collums, Rows = rows, Steps = steps, SpecialPipes = specialPipes, FillDuration = fillDuration };
        }

        /// <summary>
        /// The pipe template the controller clones: the holder, the images holder with water, art and
        /// mask, the arrow and the selection, and a text that shows the pipe.
        /// </summary>
        static SisTratPipeHolder Pipe(Transform canvas)
        {
            var pipe = Ui.Add<SisTratPipeHolder>("Pipe", canvas, false);
            pipe.rtHolder = (RectTransform)pipe.transform;
            // A 150 by 150 holder.
            pipe.rtHolder.sizeDelta = new Vector2(150, 150);
            pipe.rtImgsHolder = (RectTransform)Ui.Node("Pipe Images", pipe.transform).transform;
            // UI children draw in order, so water is drawn first, art over it and the mask over
            // both.
            pipe.imgToFill = Ui.Picture("Water", pipe.rtImgsHolder);
            pipe.imgArt = Ui.Picture("Art", pipe.rtImgsHolder);
            pipe.imgMask = Ui.Picture("Mask", pipe.rtImgsHolder);
            // The arrow and selection are children of the holder, not of the images holder, and
            // come after it, so they draw over all three images.
            pipe.rtArrow = Ui.Picture("Arrow", pipe.transform).rectTransform;
            pipe.imgSelection = Ui.Picture("Selection", pipe.transform);
            PipeText text = pipe.gameObject.AddComponent<PipeText>();
            text.pipe = pipe;
            text.text = pipe.gameObject.AddComponent<Text>();
            return pipe;
        }

        /// <summary>
        /// Puts what a pipe shows into its text, for show: place, type, open sides, water.
        /// </summary>
        sealed class PipeText : MonoBehaviour
        {
            public SisTratPipeHolder pipe;
            public Text text;

            int collums;

            // The board's columns when the pipe is laid; after the last stage the controller has none to read.
            void Start() { collums = ((G4SistTratamentoController)pipe.MiniGameManager).Collums; }

            void LateUpdate()
            {
                // ID 999 is the entry and any higher ID is the exit. Other IDs are row-major: with
                // 4 columns, ID 9 gives row 2 (9 / 4) and column 1 (9 % 4). Fill shows as a
                // rounded percent, so 0.456 reads "water 46%"; an empty pipe adds nothing.
                text.text = (pipe.ID >= 999 ? (pipe.ID == 999 ? "entry" : "exit") : "row " + pipe.ID / collums + " col " + pipe.ID % collums)
                    + ", " + pipe.type + ", opens" + (pipe.ConnectedToTop ? " up" : "") + (pipe.ConnectedToRight ? " right" : "")
                    + (pipe.ConnectedToBottom ? " down" : "") + (pipe.ConnectedToLeft ? " left" : "")
                    + (pipe.IsConnected ? ", joined" : "") + (pipe.imgToFill.fillAmount > 0 ? ", water " + Mathf.RoundToInt(pipe.imgToFill.fillAmount * 100) + "%" : "")
                    + (GameHost.Kinect ? Kinect() : "");
            }

            /// <summary>
            /// With --kinect: where the hand must go for the pipe, and the hand's hover or selection on it.
            /// </summary>
            string Kinect()
            {
                // The rect's centre converted to world space, where the hand must point. {0:0}
                // rounds each coordinate to a whole number.
                Vector3 centre = pipe.rtHolder.TransformPoint(pipe.rtHolder.rect.center);
                Color color = pipe.imgSelection.color;
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, ", at {0:0} {1:0}{2}", centre.x, centre.y,
                    color == Selection ? ", selected" : color == Hover ? ", hovered" : "");
            }
        }

        static void Guide(MiniGameScene scene)
        {
            GuideGO guide = scene.Guide.references;
            guide.Fase1StartDialogue = scene.Dialogue<SisTratF1StartDialogue>("F1 Start",
                "A água do rio precisa de tratamento antes de chegar às casas.", "Vamos montar o sistema de tratamento!");
            guide.Fase1End = scene.Dialogue<SisTratF1End>("F1 End", "A água já chega limpa às casas.");
            guide.Fase2End = scene.Dialogue<SisTratF2End>("F2 End", "O sistema cresceu e continua funcionando.");
            guide.Fase3End = scene.Dialogue<SisTratF3End>("F3 End", "A cidade inteira recebe água tratada!");

            // A tutorial starts its first step inside base Init, before its events are added: that step has none.
            TutorialData intro = MiniGameScene.Step("Vamos aprender a montar o sistema de tratamento.");
            // The tablet has the intro and six event steps; the second teaches rotating by touch.
            var tablet = new List<TutorialData>
            {
                intro,
                MiniGameScene.Step("Toque em um cano para girá-lo.", E.G4SisTratE4MInputRotatePipe),
                MiniGameScene.Step("Gire o cano de baixo até a água chegar ao bombeamento.", E.G4SisTratE5ConnectAtCaptacaoBombeamento),
                MiniGameScene.Step("Gire a seta do bombeamento e o cano ao lado.", E.G4SisTratE6RotateToConectCaptacaoBombeamento),
                MiniGameScene.Step("Leve a água pela decantação até a cloração.", E.G4SisTratE7ConectCloracao),
                MiniGameScene.Step("Gire a cloração para a saída.", E.G4SisTratE8RotateToConectCloracao),
                MiniGameScene.Step("Agora resolva um sistema novo!", E.G4SisTratE9SolveNew)
            };
            var kinect = new List<TutorialData>
            {
                intro,
                MiniGameScene.Step("Passe a mão sobre o primeiro cano.", E.G4SisTratE1KInputContact),
                MiniGameScene.Step("Feche a mão sobre ele.", E.G4SisTratE2KInputCloseHand),
                MiniGameScene.Step("Estique a perna para girá-lo.", E.G4SisTratE3KInputRotatePipe)
            };
            // Skip(2) drops the intro and the touch step, so the sensor list is the intro, three
            // hand steps and the five shared steps from E5 to E9: 9 steps against the tablet's 7.
            kinect.AddRange(tablet.Skip(2));
            var f1 = scene.Tutorial<SisTratF1StartTutorial>("F1 Tutorial", tablet, kinect);
            // All nine event controllers go on the one tutorial object, whichever input mode runs.
            f1.E1KInputContact = Ui.Child<G4SisTratE1KInputContactController>("E1", f1.gameObject);
            f1.E2KInputCloseHand = Ui.Child<G4SisTratE2KInputCloseHandController>("E2", f1.gameObject);
            f1.E3KInputRotatePipe = Ui.Child<G4SisTratE3KInputRotatePipeController>("E3", f1.gameObject);
            f1.E4MInputRotatePipe = Ui.Child<G4SisTratE4MInputRotatePipeController>("E4", f1.gameObject);
            f1.E5ConnectAtCaptacaoBombeamento = Ui.Child<G4SisTratE5ConnectAtCaptacaoBombeamentoController>("E5", f1.gameObject);
            f1.E6RotateToConectCaptacaoBombeamento = Ui.Child<G4SisTratE6RotateToConectCaptacaoBombeamentoController>("E6", f1.gameObject);
            f1.E7ConectCloracao = Ui.Child<G4SisTratE7ConectCloracaoController>("E7", f1.gameObject);
            f1.E8RotateToConectCloracao = Ui.Child<G4SisTratE8RotateToConectCloracaoController>("E8", f1.gameObject);
            var e9 = Ui.Child<G4SisTratE9SolveNewController>("E9", f1.gameObject);
            // The last tutorial event gets a fill duration of 20.
            e9.fillDurationTutorial = 20;
            f1.E9SolveNew = e9;
            guide.Fase1StartTutorial = f1;

            // One list for both modes; the first step waits for no event.
            var steps = new List<TutorialData>
            {
                MiniGameScene.Step("O sistema agora tem todas as etapas."),
                MiniGameScene.Step("Estas são as etapas do tratamento.", E.G4SisTratE13ShowPipesSteps),
                MiniGameScene.Step("Gire as setas até o reservatório.", E.G4SisTratE10RotateReservatorio),
                MiniGameScene.Step("Agora até a distribuição.", E.G4SisTratE11RotateDistribuicao),
                MiniGameScene.Step("Por fim, ligue as residências.", E.G4SisTratE12Residencias)
            };
            var f2 = scene.Tutorial<SisTratF2Start>("F2 Tutorial", steps, steps);
            f2.E10RotateReservatorio = Ui.Child<G4SisTratE10RotateReservatorioController>("E10", f2.gameObject);
            f2.E11RotateDistribuicao = Ui.Child<G4SisTratE11RotateDistribuicaoController>("E11", f2.gameObject);
            f2.E12Residencias = Ui.Child<G4SisTratE12ResidenciasController>("E12", f2.gameObject);
            var e13 = Ui.Child<G4SisTratE13ShowPipesStepsController>("E13", f2.gameObject);
            // A 2 is given as the delay of the pipe-steps event.
            e13.timeDelay = 2;
            f2.E13ShowPipesSteps = e13;
            guide.Fase2Start = f2;
        }
    }
}
