/*
 * Builds the chemical-deposit mini-game scene. It registers code-built textures and prefabs once,
 * builds the shared mini-game part, then fills a G2DepoQuiController with tablet and Kinect level
 * configs taken from the Stages table. The controller also gets a holder grid over a box-collider
 * tank, a mesh cursor, water, a heal area and particles. The raycaster and foot heal are added
 * only when GameHost.Kinect is set. Objects whose components need their fields first are built
 * inactive and switched on after those fields are set, and Guide runs last because its steps reuse
 * the controller's heal particle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using E = TutorialEventsType;

namespace Host
{
    /// <summary>
    /// SCN_G2_DepositosQuimicos: the shared mini-game part, the crack controller with its level configs, the
    /// holder grid, the tank the holders cast their rays at, the crack textures and prefabs, the cursor, the
    /// heal area, the water, and the guide's dialogues and tutorials.
    /// </summary>
    internal static class G2Scene
    {
        /// <summary>
        /// This is the root of every texture and prefab path registered and loaded here.
        /// </summary>
        const string Folder = "ArtsContents/MiniGames/G2 - Depositos Quimicos/";

        /// <summary>
        /// Indexed by level 0 to 3; level l uses rows 3l to 3l+2 of Stages.
        /// </summary>
        static readonly string[] Levels = { "Nível 1", "Nível 2", "Nível 3", "Nível livre" };

        // Three stages a level: waves, cracks a wave, cracks open at once, seconds between waves, seconds
        // between cracks, clicks (tablet) or seconds (Kinect) to close a crack.
        static readonly float[,] Stages =
        {
            { 1, 2, 1, 3, 1.5f, 2 }, { 1, 2, 2, 3, 1.5f, 2 }, { 1, 3, 2, 3, 1.5f, 2 },
            { 1, 3, 2, 3, 1.5f, 3 }, { 1, 3, 2, 3, 1.5f, 3 }, { 2, 3, 3, 3, 1.5f, 3 },
            { 2, 3, 3, 4, 1, 3 }, { 1, 4, 3, 4, 1, 4 }, { 1, 4, 4, 4, 1, 4 },
            { 1, 4, 3, 4, 1, 3 }, { 1, 4, 3, 4, 1, 3 }, { 1, 4, 3, 4, 1, 3 }
        };

        public static void Build()
        {
            // Registration runs first, so every path under Folder exists before the scene and
            // controller are built.
            Register();
            MiniGameScene scene = MiniGameScene.Build<DepoQuiGuide>(ScenesName.SCN_G2_DepositosQuimicos);

            var game = Ui.Child<G2DepoQuiController>("Depositos Quimicos", scene.Game.gameObject);
            game.debug = new G2DepoQuiController.DebugConfig();
            // Column 5 becomes clicks on tablet, and Stage copies the other columns. For example,
            // level 1 ("Nível 2") takes rows 3 to 5, so its last stage has 2 waves of 3 cracks, 3
            // open at once, 3 between waves, 1.5 between cracks and 3 clicks to close.
            game.mobileLevelsConfig = Enumerable.Range(0, 4).Select(l => new G2DepoQuiTabletConfig { Name = Levels[l],
                Config = Enumerable.Range(l * 3, 3).Select(s => Stage(new G2DepoQuiLevelTabletConfig { ClicksToFinish = Stages[s, 5] }, s)).ToList() }).ToList();
            // These are the same rows as the tablet list, so the two versions differ only in what
            // column 5 measures.
            game.kinectLevelsConfig = Enumerable.Range(0, 4).Select(l => new G2DepoQuiKinectConfig { Name = Levels[l],
                Config = Enumerable.Range(l * 3, 3).Select(s => Stage(new G2DepoQuiLevelKinectConfig { SecondsToFinish = Stages[s, 5] }, s)).ToList() }).ToList();
            // Both versions lose water at the same rate, 0.005 a second.
            game.damagePerSecondMobile = game.damagePerSecondKinect = 0.005f;
            // Kinect: a leg stretch between waves heals this times the fixed step (2%).
            game.healPerSecondKinect = 1;
            // The camera is the one under the shared game object, not Camera.main.
            game.mainCamera = scene.Game.GetComponentInChildren<Camera>();

            // The holder grid: 8 by 3 cells of the collider prefab's size over the tank.
            var holders = (RectTransform)Ui.Node("Holders", scene.GameCanvas).transform;
            // 1280 / 160 = 8 columns and 480 / 160 = 3 rows, matching the 160 by 160 size set on
            // PRF_G2_Collider.
            holders.sizeDelta = new Vector2(1280, 480);
            holders.anchoredPosition = new Vector2(0, 120);
            game.objsHolder = holders;
            GameObject tank = Node("Tanque", game.transform);
            // The "GameObject" tag plus a 13 by 5 by 1 box collider at height 1.1 give the
            // holders' rays a target. The same object is later handed to the cursor as
            // brushContainer.
            tank.tag = "GameObject";
            tank.transform.position = new Vector3(0, 1.1f, 0);
            tank.AddComponent<BoxCollider>().size = new Vector3(13, 5, 1);
            game.cracksHolder = Node("Cracks", game.transform).transform;

            game.txtWave = Ui.Label("Wave Text", scene.GameCanvas);
            // Particle leaves playOnAwake off, so this effect does not start just because it is
            // switched on.
            game.goActions = Particle("Heal Effect", game.transform);
            game.colorGood = new Color(0.2f, 0.5f, 0.9f);
            game.colorBad = new Color(0.4f, 0.45f, 0.1f);
            game.waterRenderer = Node("Agua", game.transform).AddComponent<MeshRenderer>();

            // The cursor stays inactive until brushContainer, the helpers and kinectGO are set, so
            // its Awake and OnEnable run with them in place.
            GameObject cursor = Node("Mesh Cursor", game.transform, false);
            MeshCursor mesh = cursor.AddComponent<MeshCursor>();
            mesh.brushContainer = tank;
            // The helpers array is empty, not null.
            mesh.trnMouseHelpers = new Transform[0];
            mesh.kinectGO = (RectTransform)Ui.Node("Kinect Cursor", scene.GameCanvas).transform;
            Node("Brush", cursor.transform).AddComponent<SpriteRenderer>();
            cursor.SetActive(true);

            // Kinect (only its branch starts them): the hands, the right one's holder the cursor over the cracks, and
            // the legs' heal.
            if (GameHost.Kinect)
            {
                var raycaster = Ui.Child<DepoQuiRaycaster>("Raycaster", game.gameObject);
                // The third argument, mesh.kinectGO, is the canvas node the cursor also holds. The
                // hands are seen through the scene's canvas camera.
                raycaster.follower = KinectHandsScene.Build(raycaster.gameObject, KinectHandsScene.CanvasCamera(scene), mesh.kinectGO);
                raycaster.animator = raycaster.GetComponent<Animator>();
                var foot = Ui.Child<DepoQuiFootHeal>("Foot Heal", game.gameObject);
                foot.percentStretched = 0.95f;
                foot.percentRetracted = 0.88f;
                foot.particleExample = Particle("Foot Heal Effect", foot.transform);
            }

            // The area is inactive until DepoQuiHeal has its fields. It is 1600 by 240, set 380
            // below its anchor.
            GameObject area = Ui.Node("Heal Area", scene.GameCanvas, false);
            ((RectTransform)area.transform).sizeDelta = new Vector2(1600, 240);
            ((RectTransform)area.transform).anchoredPosition = new Vector2(0, -380);
            area.AddComponent<Image>();
            DepoQuiHeal heal = area.AddComponent<DepoQuiHeal>();
            // At 0.1 a bar, ten bars add up to 1.
            heal.gainPerBar = 0.1f;
            heal.particleMoving = Particle("Heal Moving", area.transform);
            // The movement testers are an empty array, not null.
            heal.simpleMovimentTester = new SimpleMovimentTester[0];
            area.SetActive(true);

            // Guide comes last because its heal steps take game.goActions, which is set above.
            Guide(scene, game);
        }

        /// <summary>
        /// Fills the five shared fields from row i, and the caller fills column 5. Counts are cast
        /// to int, while the delays stay float; row 0 gives 1 wave, 2 cracks, 1 open, 3 and 1.5 as
        /// delays.
        /// </summary>
        static T Stage<T>(T stage, int i) where T : G2DepoQuiLevelConfig
        {
            stage.WavesNumber = (int)Stages[i, 0];
            stage.ObjectsPerWave = (int)Stages[i, 1];
            stage.MaxActiveObjects = (int)Stages[i, 2];
            stage.DelayBetweenWaves = Stages[i, 3];
            stage.DelayBetweenObjects = Stages[i, 4];
            return stage;
        }

        /// <summary>
        /// The crack textures, from the nearly closed crack to the open one, and the holder and crack prefabs.
        /// </summary>
        static void Register()
        {
            // The crack prefab is registered last, so finding it means the whole set exists and a
            // second Build registers nothing again.
            if (Resources.Load(Folder + "Prefabs/PRF_G2_Crack") != null) return;
            // Five textures, indices 0 to 4, each 4 by 4, named after the last part of their path.
            for (int i = 0; i < 5; i++)
                Resources.Register(Folder + "Textures/Rachaduras/TEX_G2_Rachadura_" + i, new Texture2D(4, 4) { name = "TEX_G2_Rachadura_" + i });

            Resources.RegisterPrefab(Folder + "Prefabs/PRF_G2_Collider", () =>
            {
                // A null parent makes the prefab a root object, and its RectTransform is sized to
                // one grid cell.
                GameObject go = Ui.Node("PRF_G2_Collider", null);
                ((RectTransform)go.transform).sizeDelta = new Vector2(160, 160);
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                // CrackText reads the holder and Text on its own object, so each grid cell reports
                // only its own crack.
                CrackText text = go.AddComponent<CrackText>();
                text.holder = go.AddComponent<DepoQuiCollider>();
                text.text = go.AddComponent<Text>();
                return go;
            });
            Resources.RegisterPrefab(Folder + "Prefabs/PRF_G2_Crack", () =>
            {
                var go = new GameObject("PRF_G2_Crack");
                go.AddComponent<DepoQuiCrack>().healParticle = Particle("Heal Particle", go.transform);
                Node("Crack Mesh", go.transform).AddComponent<MeshRenderer>();
                // The leak uses the legacy ParticleEmitter, emitting between 10 and 20 particles a
                // second.
                ParticleEmitter leak = Node("Leak", go.transform).AddComponent<ParticleEmitter>();
                leak.minEmission = 10;
                leak.maxEmission = 20;
                go.AddComponent<ParticleTimeSync>();
                return go;
            });
        }

        /// <summary>
        /// With worldPositionStays false, the new object keeps its local position, rotation and
        /// scale under the parent.
        /// </summary>
        static GameObject Node(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            go.transform.SetParent(parent, false);
            return go;
        }

        static ParticleSystem Particle(string name, Transform parent)
        {
            // The object is inactive while the system is added and playOnAwake is cleared, so
            // activating it does not start playback.
            GameObject go = Node(name, parent, false);
            ParticleSystem particle = go.AddComponent<ParticleSystem>();
            particle.playOnAwake = false;
            go.SetActive(true);
            return particle;
        }

        /// <summary>
        /// Puts what a holder shows into its text, for show: an open crack and its health.
        /// </summary>
        sealed class CrackText : MonoBehaviour
        {
            public DepoQuiCollider holder;
            public Text text;

            void LateUpdate()
            {
                // Health is scaled by 100 and rounded, so 0.456 shows "crack, health 46%"; an
                // inactive holder shows empty text.
                text.text = holder.Active ? "crack, health " + Mathf.RoundToInt(holder.HealthPoints * 100) + "%" : "";
            }
        }

        static void Guide(MiniGameScene scene, G2DepoQuiController game)
        {
            GuideGO guide = scene.Guide.references;
            guide.Fase1StartDialogue = scene.Dialogue<DepoQuiF1StartDialogue>("F1 Start",
                "Os tanques de produtos químicos estão rachando.", "Vamos fechar as rachaduras antes que a água fique poluída!");
            guide.Fase1End = scene.Dialogue<DepoQuiF1End>("F1 End", "Os tanques estão seguros outra vez.");
            guide.Fase2End = scene.Dialogue<DepoQuiF2End>("F2 End", "A água do rio já está mais limpa.");
            guide.Fase3End = scene.Dialogue<DepoQuiF3End>("F3 End", "Nenhum produto químico chega mais ao rio!");

            // A tutorial starts its first step inside base Init, before its events are added: that step has none.
            var cracks = new List<TutorialData>
            {
                MiniGameScene.Step("Vamos aprender a fechar as rachaduras."),
                MiniGameScene.Step("Toque na rachadura até fechá-la.", E.G2DepoQuiE1HealCrack),
                MiniGameScene.Step("Agora feche as duas rachaduras.", E.G2DepoQuiE2HealTwoCrack)
            };
            // This copies the tablet steps and replaces only step 1, where the hand is held over
            // the crack instead of tapping.
            var cracksKinect = new List<TutorialData>(cracks);
            cracksKinect[1] = MiniGameScene.Step("Mantenha a mão sobre a rachadura até fechá-la.", E.G2DepoQuiE1HealCrack);
            var f1 = scene.Tutorial<DepoQuiF1StartTutorial>("F1 Tutorial", cracks, cracksKinect);
            // The E1 and E2 controllers get no fields set here.
            f1.E1HealCrack = Ui.Child<G2DepoQuiE1HealCrackController>("E1", f1.gameObject);
            f1.E2HealTwoCrack = Ui.Child<G2DepoQuiE2HealTwoCrackController>("E2", f1.gameObject);
            guide.Fase1StartTutorial = f1;

            var water = new List<TutorialData>
            {
                MiniGameScene.Step("Entre as ondas, a água pode ser curada."),
                MiniGameScene.Step("Veja a água sendo curada.", E.G2DepoQuiE3ShowWaterHeal),
                MiniGameScene.Step("Deslize o dedo de um lado a outro na área de cura.", E.G2DepoQuiE4HealWater)
            };
            // The box stands at the top while the player swipes the heal area at the bottom.
            water[2].BoxAnchor = BoxAnchor.UpperCenter;
            // The copy shares the step whose anchor was changed, but that step is then replaced by
            // a fresh Step. The Kinect leg step therefore keeps whatever anchor Step gives, not
            // UpperCenter.
            var waterKinect = new List<TutorialData>(water);
            waterKinect[2] = MiniGameScene.Step("Dobre e estique a perna, muitas vezes, para curar a água.", E.G2DepoQuiE4HealWater);
            var f2 = scene.Tutorial<DepoQuiF2Start>("F2 Tutorial", water, waterKinect);
            var e3 = Ui.Child<G2DepoQuiE3ShowWaterHealController>("E3", f2.gameObject);
            // E3 and E4 both play the controller's own heal effect rather than a particle of their
            // own.
            e3.healParticle = game.goActions;
            e3.timeShowParticle = 3;
            f2.E3ShowWaterHeal = e3;
            var e4 = Ui.Child<G2DepoQuiE4HealWaterController>("E4", f2.gameObject);
            e4.healParticle = game.goActions;
            e4.delayTime = 10;
            f2.E4HealWater = e4;
            guide.Fase2Start = f2;
        }
    }
}
