using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using E = TutorialEventsType;
using G = GestureType;

namespace Host
{
    /// <summary>
    /// SCN_G1_Assoreamento: the shared mini-game part, the scene canvas, the river areas with their trash
    /// and nature prefabs, the terrain, the camera's transitioner, the controller with its level configs,
    /// timer, painter, gestures and raycaster, and the guide's dialogues and tutorials.
    /// </summary>
    internal static class G1Scene
    {
        const string Arts = "ArtsContents/MiniGames/G1 - Assoreamento/";
        const string Templates = "Data/G1 - Assoreamento/Gestures/";

        public static void Build()
        {
            if (Resources.Load(Arts + "Textures/TEX_G1_DrawOver") == null) RegisterArt();
            MiniGameScene scene = MiniGameScene.Build<AssoreamentoGuide>(ScenesName.SCN_G1_Assoreamento);
            Transform canvas = Ui.Canvas("Scene Canvas", scene.Game.GetComponentInChildren<CanvasController>().transform, CanvasType.sceneCanvas).transform;
            Camera.main.gameObject.AddComponent<Transitioner>();
            Ui.Child<WaterController>("Water", scene.Game.gameObject).renders = new List<MeshRenderer>();

            var game = Ui.Child<G1AssoreamentoController>("Assoreamento", scene.Game.gameObject);
            game.debug = new G1AssoreamentoController.DebugConfig();
            // The Kinect version draws with the arm: twice the time.
            List<G1AssoreamentoConfig> Levels(float t) => new List<G1AssoreamentoConfig>
            {
                Level("Nível 1", Stage(10 * t, 2, 1, 2, G.Linha, G.V)),
                Level("Nível 2", Stage(8 * t, 1, 2, 2, G.Linha, G.V, G.Circulo), Stage(8 * t, 1, 2, 3, G.Linha, G.V, G.Circulo)),
                Level("Nível 3", Stage(7 * t, 1, 2, 2, G.Linha, G.V, G.Circulo, G.Z), Stage(6 * t, 1, 3, 2, G.Linha, G.V, G.Circulo, G.Z)),
                Level("Nível livre", Stage(6 * t, 2, 2, 2, G.Linha, G.V, G.Circulo, G.Z))
            };
            game.mobileLevelsConfig = Levels(1);
            game.kinectLevelsConfig = Levels(2);
            game.areaHolderParent = new GameObject("Areas").transform;
            game.areaDistance = 20;
            game.sceneGesturesParent = (RectTransform)Ui.Node("Scene Gestures", canvas).transform;
            game.sceneGesturesParent.gameObject.AddComponent<RowTexts>();
            game.handsParent = Ui.Node("Hands", game.transform);

            game.timer = Ui.Add<AssoreamentoTimer>("Timer", canvas, false);
            game.timer.imgTimer = Ui.Picture("Timer Bar", game.timer.transform);
            game.timer.gradientColor = new Gradient();
            game.timer.sizeDefault = new Vector2(40, 30);
            game.timer.sizeMultiplier = new Vector2(100, 0);
            game.timer.gameObject.AddComponent<Text>();
            game.timer.gameObject.AddComponent<TimerText>().game = game;

            game.terrasParent = new GameObject("Terras");
            game.terraPrefab = Resources.Load<GameObject>(Arts + "Prefabs/PRF_Terra");
            game.terrasList = Enumerable.Range(0, 3).Select(i => UnityEngine.Object.Instantiate(game.terraPrefab, new Vector3(127.5f * i, -4, 0), Quaternion.identity, game.terrasParent.transform)).ToList();

            Painter("Painter", game.gameObject);
            Gestures(game.gameObject);
            var raycaster = Ui.Child<AssoreamentoRaycaster>("Raycaster", game.gameObject);
            // The hands are seen through the main camera (the centre step reads them through it).
            raycaster.follower = KinectHandsScene.Build(raycaster.gameObject, Camera.main);
            raycaster.animator = raycaster.GetComponent<Animator>();

            Guide(scene, raycaster.follower);
        }

        static G1AssoreamentoConfig Level(string name, params G1AssoreamentoLevelConfig[] stages)
        {
            return new G1AssoreamentoConfig { Name = name, Config = stages.ToList() };
        }

        static G1AssoreamentoLevelConfig Stage(float time, int areas, int gesturesPerTrash, int trashesPerArea, params G[] gestures)
        {
            return new G1AssoreamentoLevelConfig { TimeToFinishDraw = time, Areas = areas, GesturesPerTrash = gesturesPerTrash,
                TrashesPerArea = trashesPerArea, GestureTypes = gestures.ToList() };
        }

        /// <summary>
        /// The drawing texture, the gesture icons, the area with four bank and two water spots, the trash
        /// and nature that fill them, and the terrain piece.
        /// </summary>
        static void RegisterArt()
        {
            Resources.Register(Arts + "Textures/TEX_G1_DrawOver", new Texture2D(96, 54));
            Resources.Register(Arts + "Textures/TEX_G1_Gestos", Enum.GetNames(typeof(G)).Select(x => Art.Sprite(x)).ToArray());
            Resources.RegisterPrefab(Arts + "Prefabs/PRF_AreaHolder", () =>
            {
                var area = new GameObject("PRF_AreaHolder");
                area.AddComponent<AssoreamentoAreaHolder>();
                for (int i = 0; i < 6; i++)
                {
                    var spot = Ui.Child<AssoreamentoAreaSpotHolder>("Spot " + i, area);
                    spot.shouldActivateNatureObj = i < 4;
                    spot.transform.localPosition = new Vector3(-6 + 4 * (i % 4), i < 4 ? -2.5f : 1, 0);
                }
                return area;
            });
            foreach (string name in new[] { "Trash/Ground/PRF_G1_Entulho", "Trash/Ground/PRF_G1_Pneu", "Trash/Water/PRF_G1_Garrafa",
                "Trash/Water/PRF_G1_Sacola", "Nature/Ground/PRF_G1_Arvore", "Nature/Ground/PRF_G1_Arbusto", "PRF_Terra" })
            {
                Resources.RegisterPrefab(Arts + "Prefabs/" + name, () =>
                {
                    var go = new GameObject(name.Split('/').Last());
                    // Trash can be seen in show: where it lies on the screen.
                    if (name.StartsWith("Trash")) go.AddComponent<BoxCollider>();
                    return go;
                });
            }
        }

        /// <summary>
        /// A painter under parent: the hand cursor, the brush and its particles.
        /// </summary>
        static void Painter(string name, GameObject parent)
        {
            var painter = Ui.Child<AssoreamentoPainter>(name, parent);
            painter.imgMouse = Ui.Picture("Hand Cursor", painter.transform);
            painter.particle = Ui.Child<ParticleSystem>("Brush Particles", painter.gameObject);
            painter.colorBrush = new Color(0.4f, 0.25f, 0.1f);
            painter.brush = new BrushTool2D { hardness = 0.8f, width = 1.5f };
        }

        /// <summary>
        /// A gestures holder under parent with its own items, one a GestureType in order, each with its
        /// template (GesturesHolder.Init drops the templates it has read).
        /// </summary>
        static GesturesHolder Gestures(GameObject parent)
        {
            var holder = Ui.Child<GesturesHolder>("Gestures", parent);
            Sprite[] sprites = Resources.LoadAll<Sprite>(Arts + "Textures/TEX_G1_Gestos");
            holder.gestureItens = Enum.GetNames(typeof(G)).Select(x => new GestureItem { name = x, sprGesture = sprites.First(s => s.name == x),
                xmlGesture = new[] { Resources.Load<TextAsset>(Templates + x) } }).ToArray();
            return holder;
        }

        /// <summary>
        /// Puts what each trash's icon row asks for into a text on the row, for show: each gesture's name,
        /// "done" once drawn, "now" for the one to draw.
        /// </summary>
        sealed class RowTexts : MonoBehaviour
        {
            void LateUpdate()
            {
                foreach (AssoreamentoSceneGesturesHolder row in GetComponentsInChildren<AssoreamentoSceneGesturesHolder>())
                {
                    Text text = row.GetComponent<Text>() ?? row.gameObject.AddComponent<Text>();
                    text.text = string.Join(", ", row.GetComponentsInChildren<Image>().Select(x =>
                        x.sprite.name + (x.color == Color.green ? " done" : x.color == Color.yellow ? " now" : "")));
                }
            }
        }

        /// <summary>
        /// Puts the time left to draw into the timer's text, for show.
        /// </summary>
        sealed class TimerText : MonoBehaviour
        {
            public G1AssoreamentoController game;

            void LateUpdate()
            {
                float left = game.timer.imgTimer.fillAmount * game.TimeToFinishDraw;
                GetComponent<Text>().text = left > 0 ? "time left " + left.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " s" : "time up";
            }
        }

        static void Guide(MiniGameScene scene, FollowKinectHand follower)
        {
            GuideGO guide = scene.Guide.references;
            guide.Fase1StartDialogue = scene.Dialogue<AssoreamentoF1StartDialogue>("F1 Start",
                "A terra das margens está caindo no rio.", "Vamos limpar as margens desenhando os símbolos!");
            guide.Fase1End = scene.Dialogue<AssoreamentoF1End>("F1 End", "As margens estão limpas e as plantas voltaram.");
            guide.Fase2End = scene.Dialogue<AssoreamentoF2End>("F2 End", "O rio corre melhor sem o lixo.");
            guide.Fase3End = scene.Dialogue<AssoreamentoF3End>("F3 End", "O rio inteiro está protegido!");

            // A tutorial starts its first step inside base Init, before its events are added: that step has none.
            var f1Steps = new List<TutorialData>
            {
                MiniGameScene.Step("Vamos aprender a limpar as margens."),
                MiniGameScene.Step("Toque no centro da tela.", E.G1AssoreamentoE1CenterInput),
                MiniGameScene.Step("Desenhe uma linha.", E.G1AssoreamentoE2DrawGesture),
                MiniGameScene.Step("Agora desenhe a linha e depois o V.", E.G1AssoreamentoE3DrawTwoGesture)
            };
            // Kinect: the hand goes to the centre; a stroke is drawn with the hand closed.
            var f1Kinect = new List<TutorialData>(f1Steps);
            f1Kinect[1] = MiniGameScene.Step("Leve a mão ao centro da tela.", E.G1AssoreamentoE1CenterInput);
            f1Kinect[2] = MiniGameScene.Step("Feche a mão, desenhe uma linha e abra a mão.", E.G1AssoreamentoE2DrawGesture);
            var f1 = scene.Tutorial<AssoreamentoF1StartTutorial>("F1 Tutorial", f1Steps, f1Kinect);
            // On the default canvas, which the Kinect version raycasts at the hand for it.
            Transform canvas = scene.Game.GetComponentsInChildren<CanvasHolder>().First(x => x.type == CanvasType.defaultCanvas).transform;
            var e1 = Ui.Add<Image>("Center", canvas).gameObject.AddComponent<G1AssoreamentoE1CenterInputController>();
            e1.mobileSize = e1.kinectSize = new Vector2(400, 400);
            e1.follower = follower;
            f1.E1CenterInput = e1;
            var e2 = Step<G1AssoreamentoE2DrawGestureController>("E2", f1.gameObject);
            e2.draw = Ui.Node("E2 Draw", e2.transform, false);
            f1.E2DrawGesture = e2;
            var e3 = Step<G1AssoreamentoE3DrawTwoGestureController>("E3", f1.gameObject);
            e3.draw = Ui.Node("E3 Draw", e3.transform, false);
            e3.imageOne = Ui.Picture("E3 Gesture 1", e3.draw.transform);
            e3.imageTwo = Ui.Picture("E3 Gesture 2", e3.draw.transform);
            f1.E3DrawTwoGesture = e3;
            guide.Fase1StartTutorial = f1;

            var f2Steps = new List<TutorialData>
            {
                MiniGameScene.Step("Agora os lixos pedem mais símbolos."),
                MiniGameScene.Step("Veja o lixo na margem do rio.", E.G1AssoreamentoE4ShowTrash),
                MiniGameScene.Step("Desenhe o V, o círculo e o Z.", E.G1AssoreamentoE5DrawGesture)
            };
            var f2 = scene.Tutorial<AssoreamentoF2Start>("F2 Tutorial", f2Steps, f2Steps);
            f2.E4ShowTrashTime = 2;
            var e5 = Step<G1AssoreamentoE5DrawGestureController>("E5", f2.gameObject);
            e5.draw = Ui.Node("E5 Draw", e5.transform, false);
            e5.gestures = new List<G> { G.V, G.Circulo, G.Z };
            e5.images = Enumerable.Range(1, 3).Select(i => Ui.Picture("E5 Gesture " + i, e5.draw.transform)).ToList();
            f2.E5DrawGesture = e5;
            guide.Fase2Start = f2;
        }

        /// <summary>
        /// A drawing step of a tutorial with its own painter and gestures.
        /// </summary>
        static T Step<T>(string name, GameObject tutorial) where T : Component
        {
            T step = Ui.Add<T>(name, tutorial.transform);
            Painter(name + " Painter", step.gameObject);
            Gestures(step.gameObject);
            return step;
        }
    }
}
