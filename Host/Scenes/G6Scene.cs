/*
 * Builds the biological-treatment mini-game scene in code. On first use it registers factories for
 * the four prefabs the game loads, then builds the shared mini-game scene and aims its cameras. It
 * then fills the game controller's fields: level configs, speed, damage rates, board geometry, and
 * the Objects, Area and HUD nodes. Level and Stage assemble the configs, with Level copying its
 * grid size and plant count into each of its stages. Guide fills the guide's dialogues and two
 * tutorials, the first with a separate Kinect wording of one step. StateText and HandText are
 * readouts that rewrite their labels every frame from the game's current state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using E = TutorialEventsType;

namespace Host
{
    /// <summary>
    /// SCN_G6_TratamentoBiologico: the shared mini-game part, the tank controller with its level configs,
    /// the board and the plants' HUD, the four prefabs, the main camera looking down at the board, the
    /// camera the dragged plants follow, and the guide's dialogues and tutorials.
    /// </summary>
    internal static class G6Scene
    {
        /// <summary>
        /// Folder prefix shared by every prefab registered here and by the check in Build; each
        /// prefab path is this string plus the prefab name.
        /// </summary>
        const string Prefabs = "ArtsContents/MiniGames/G6 - Tratamento Biologico/Prefab/";

        public static void Build()
        {
            // The holder prefab serves as the marker: when it already loads, all four prefabs are
            // taken as registered and registration is skipped, so building the scene again does
            // not register the factories twice.
            if (Resources.Load(Prefabs + "PRF_G6_ObjHolder") == null) RegisterPrefabs();
            MiniGameScene scene = MiniGameScene.Build<GuideController>(ScenesName.SCN_G6_TratamentoBiologico);
            // Cameras runs before the controller is added and looks up the Main CameraHolder under
            // the game object, so the shared scene must already contain one.
            Cameras(scene.Game);

            var game = Ui.Child<G6TratamentoBiologicoController>("Tratamento Biologico", scene.Game.gameObject);
            game.debug = new G6TratamentoBiologicoController.DebugConfig();
            // Both fields receive the same list object, so mobile and Kinect play identical
            // levels, and a change made through one field shows through the other. Level takes
            // columns, rows and plant count; Stage takes, in order, dirt count, dirt per time,
            // delay between dirt, delay between solids, solids per time and solids count. For
            // example, level 3's last stage has 6 dirt, 3 per time, a 2 delay, a 3 delay, 2 solids
            // per time and 4 solids.
            game.mobileLevelsConfig = game.kinectLevelsConfig = new List<G6TratBioConfig>
            {
                Level("Nível 1", 4, 3, 3, Stage(2, 1, 2, 5, 1, 1), Stage(3, 2, 2, 5, 1, 1), Stage(3, 2, 2, 4, 1, 2)),
                Level("Nível 2", 4, 3, 3, Stage(3, 2, 2, 4, 1, 2), Stage(4, 2, 2, 4, 1, 2), Stage(4, 2, 2, 4, 2, 3)),
                Level("Nível 3", 5, 3, 4, Stage(4, 2, 2, 4, 2, 2), Stage(5, 3, 2, 3, 2, 3), Stage(6, 3, 2, 3, 2, 4)),
                Level("Nível livre", 5, 3, 4, Stage(6, 3, 2, 3, 2, 4), Stage(6, 3, 2, 3, 2, 4), Stage(6, 3, 2, 3, 2, 4))
            };
            // Speed is 4 in both modes; only the damage rates below differ between them.
            game.objectsSpeedMobile = game.objectsSpeedKinect = 4;
            // A hand crossing the board is slower than a finger: on the sensor, dirt and hits cost less.
            game.damagePerLiquidDirtyPerSecondMobile = 0.006f;
            // Worked numbers: the same dirt costs the sensor player a third as much per second,
            // 0.002 against 0.006.
            game.damagePerLiquidDirtyPerSecondKinect = 0.002f;
            game.damagePerSolidDirtyPerCollisionMobile = 0.05f;
            // A solid hit costs 0.03 instead of 0.05, three fifths of the mobile damage.
            game.damagePerSolidDirtyPerCollisionKinect = 0.03f;
            game.divisionSizeMobile = game.divisionSizeKinect = new Vector3(1.8f, 0.2f, 1.8f);
            // StateText divides a tank's z distance from the first row by this vector's y
            // component, 2.2, to get the tank's row number.
            game.spaceBetweenDivisionMobile = game.spaceBetweenDivisionKinect = new Vector3(2.2f, 2.2f, 0);
            game.solidsScaleMobile = game.solidsScaleKinect = new Vector3(0.8f, 0.8f, 0.8f);
            game.trnObjectHolder = Node("Objects", game.transform, Vector3.zero);
            // With the main camera above the origin showing z from -7 to 7, this 1.5 shifts the
            // tank area above the board's centre when the controller sits at the origin.
            game.trnArea = Node("Area", game.transform, new Vector3(0, 0, 1.5f));
            // At -5.5 the HUD with its plant slots stays just inside the bottom edge of that
            // 7-unit half-height.
            game.trnHUD = Node("HUD", game.transform, new Vector3(0, 0, -5.5f));
            // Lixeira hangs under the HUD node, so it moves with the plant slots.
            game.lixeira = Ui.Child<TratBioHudHolder>("Lixeira", game.trnHUD.gameObject);
            var raycaster = Ui.Child<TratBioDejRaycaster>("Raycaster", game.gameObject);
            // The hand readout exists only in Kinect mode; HandText gets the raycaster from its
            // own object, so it must be added to the raycaster's object.
            if (GameHost.Kinect) raycaster.gameObject.AddComponent<HandText>().text = Ui.Label("Kinect Hand", raycaster.transform);

            // Guide fills references on the guide that MiniGameScene.Build created with the
            // GuideController type.
            Guide(scene);
        }

        static G6TratBioConfig Level(string name, int column, int row, int plants, params G6TratBioLevelConfig[] stages)
        {
            // Every stage of a level gets the same grid and plant count, so these vary only
            // between levels; each stage comes from its own Stage call, so this loop never writes
            // into a stage another level holds.
            foreach (G6TratBioLevelConfig stage in stages)
            {
                stage.Column = column;
                stage.Row = row;
                stage.NumberOfPlants = plants;
            }
            // ToList copies the stages in the order given, which becomes the order the level's
            // stages are listed in.
            return new G6TratBioConfig { Name = name, Config = stages.ToList() };
        }

        static G6TratBioLevelConfig Stage(int dirty, int dirtyPerTime, float delayDirty, float delaySolids, int solidsPerTime, int solids)
        {
            return new G6TratBioLevelConfig { NumberOfDirty = dirty, DirtyPerTime = dirtyPerTime, DelayBetweenDirty = delayDirty,
                DelayBetweenSolids = delaySolids, SolidsPerTime = solidsPerTime, NumberOfSolids = solids };
        }

        static Transform Node(string name, Transform parent, Vector3 position)
        {
            var go = new GameObject(name);
            // Passing false keeps the node's local values instead of adjusting them to hold a
            // world place; the next line then sets its local position.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go.transform;
        }

        /// <summary>
        /// The main camera looks straight down at the board (screen up is +z); the camera of type Other, tilted
        /// 30 degrees, is the one the dragged plant follows.
        /// </summary>
        static void Cameras(GameController game)
        {
            // First throws if no child holder has type Main. Rotated 90 degrees about x, the
            // camera looks down -y with its up along +z, and orthographic size 7 shows 14 units, z
            // -7 to 7 around its position.
            Camera main = game.GetComponentsInChildren<CameraHolder>().First(x => x.type == CameraType.Main).camera;
            main.transform.position = new Vector3(0, 20, 0);
            main.transform.rotation = Quaternion.Euler(90, 0, 0);
            main.orthographicSize = 7;

            var other = new GameObject("Other Camera");
            // The new camera shares the main camera's parent; setting position afterwards fixes
            // its world place whatever that parent's transform is.
            other.transform.SetParent(main.transform.parent, false);
            other.transform.position = new Vector3(0, 20, -20);
            // Pitched 30 degrees, it looks onto the board from the -z side instead of straight
            // down.
            other.transform.rotation = Quaternion.Euler(30, 0, 0);
            Camera camera = other.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 7;
            // The holder tags it Other, the type a lookup like the one for Main would match.
            other.AddComponent<CameraHolder>().type = CameraType.Other;
        }

        /// <summary>
        /// The holder of a tank or of a plant in the HUD, the plant, the liquid dirt and the solid.
        /// </summary>
        static void RegisterPrefabs()
        {
            // Each factory builds a new object on every call; the path is the one Build checks.
            Resources.RegisterPrefab(Prefabs + "PRF_G6_ObjHolder", () =>
            {
                var holder = new GameObject("PRF_G6_ObjHolder");
                holder.AddComponent<TratBioObjectHolder>();
                // StateText looks up its components on this same object each frame, so the label
                // and component go on the holder itself.
                holder.AddComponent<StateText>().text = Ui.Label("State", holder.transform);
                return holder;
            });
            Resources.RegisterPrefab(Prefabs + "PRF_G6_Planta", () =>
            {
                var plant = new GameObject("PRF_G6_Planta");
                plant.AddComponent<Animator>();
                plant.AddComponent<TratBioPlant>().particle = Ui.Child<ParticleSystem>("Particle", plant);
                return plant;
            });
            Resources.RegisterPrefab(Prefabs + "PRF_G6_DejetoLiquido", () =>
            {
                var dirt = new GameObject("PRF_G6_DejetoLiquido");
                dirt.AddComponent<TratBioDejLiquido>().cleaningPerSecond = 0.34f;
                return dirt;
            });
            Resources.RegisterPrefab(Prefabs + "PRF_G6_DejetoSolido", () =>
            {
                var solid = new GameObject("PRF_G6_DejetoSolido");
                // Unity's default raycasts skip the built-in Ignore Raycast layer, so a solid does
                // not catch a ray aimed at what lies beneath it, while its box collider still
                // takes contacts.
                solid.layer = LayerMask.NameToLayer("Ignore Raycast");
                solid.AddComponent<BoxCollider>();
                solid.AddComponent<TratBioDejSolido>();
                solid.AddComponent<StateText>().text = Ui.Label("State", solid.transform);
                return solid;
            });
        }

        /// <summary>
        /// Puts what a tank, a plant slot or a solid shows into its text, for show.
        /// </summary>
        sealed class StateText : MonoBehaviour
        {
            public Text text;

            void LateUpdate()
            {
                // The solid check comes first because solid prefabs carry no holder, and the
                // branch below uses the holder without a null check.
                TratBioDejSolido solid = GetComponent<TratBioDejSolido>();
                if (solid != null)
                {
                    // Invariant culture keeps the decimal point a dot whatever the device's
                    // locale; x is the solid's local position to one decimal.
                    text.text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: lane {1}, row {2}, {3}, x {4:0.0}",
                        name, solid.lane, solid.lane / 2, solid.inverted ? "right to left" : "left to right", transform.localPosition.x);
                    return;
                }
                TratBioObjectHolder holder = GetComponent<TratBioObjectHolder>();
                // The child plant is searched for only when the holder reports one.
                TratBioPlant plant = holder.hasPlant ? GetComponentInChildren<TratBioPlant>() : null;
                string planted = plant != null ? "plant " + plant.name : "no plant";
                // Holders not over water are the HUD's plant slots and show no row or dirt.
                if (!holder.isOverWater)
                {
                    text.text = name + ": plant slot, " + planted;
                    return;
                }
                // Passing true also finds dirt on an inactive child.
                TratBioDejLiquido dirt = GetComponentInChildren<TratBioDejLiquido>(true);
                // The cast throws unless the holder's manager is the G6 controller.
                var game = (G6TratamentoBiologicoController)holder.MiniGameManager;
                // Tank 0 opens the first row.
                float firstRow = transform.parent.GetChild(0).localPosition.z;
                // Example: with a y spacing of 2.2, a tank 4.4 below the first child's z gives 4.4
                // / 2.2 = 2, row 2; rounding absorbs float error. The dirt percentage rounds up,
                // so a health of 0.123 shows 13% and any remainder above zero shows at least 1%.
                text.text = name + ": tank " + holder.ID + ", row " + Mathf.RoundToInt((firstRow - transform.localPosition.z) / game.SpaceBetweenDivision.y)
                    + (holder.isDirty ? ", dirt " + (int)System.Math.Ceiling(dirt.health * 100) + "%" + (dirt.isCleaning ? " cleaning" : "") : ", clean")
                    + ", " + planted;
            }
        }

        /// <summary>
        /// With --kinect, for show: where the hand points on the screen, whether it is closed, the tank or slot
        /// under it and the plant it carries.
        /// </summary>
        sealed class HandText : MonoBehaviour
        {
            public Text text;

            void LateUpdate()
            {
                var raycaster = GetComponent<TratBioDejRaycaster>();
                KinectMouse mouse = raycaster.KinectManager.KinectMouse;
                // The Kinect position is in viewport space, 0 to 1 on each axis; the main camera
                // turns it into pixels, shown rounded to whole numbers.
                Vector3 point = raycaster.CameraManager.CameraMain.ViewportToScreenPoint(mouse.NormalizedPosition);
                TratBioObjectHolder over = ((G6TratamentoBiologicoController)raycaster.MiniGameManager).CurrentHolder;
                // The carried plant is the one on the Bezier layer; the search covers every plant
                // under the raycaster's parent, and if none is found the holding part stays empty.
                TratBioPlant held = transform.parent.GetComponentsInChildren<TratBioPlant>().FirstOrDefault(x => x.gameObject.layer == LayerMask.NameToLayer("Bezier"));
                // over and held use Unity's object truth test, so a missing or destroyed object
                // adds no text.
                text.text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "at {0:0} {1:0}, {2}{3}{4}", point.x, point.y,
                    mouse.HandIsClosed ? "closed" : "open", over ? ", over " + over.name : "", held ? ", holding " + held.name : "");
            }
        }

        static void Guide(MiniGameScene scene)
        {
            GuideGO guide = scene.Guide.references;
            // Each dialogue takes its lines in the order shown.
            guide.Fase1StartDialogue = scene.Dialogue<DialogueController>("F1 Start",
                "Os tanques de tratamento recebem o esgoto da cidade.", "As plantas limpam a água suja dos tanques!");
            guide.Fase1End = scene.Dialogue<DialogueController>("F1 End", "Os tanques estão limpos.");
            guide.Fase2End = scene.Dialogue<DialogueController>("F2 End", "As plantas deram conta de mais sujeira.");
            guide.Fase3End = scene.Dialogue<DialogueController>("F3 End", "O tratamento biológico funciona!");

            // A tutorial starts its first step inside base Init, before its events are added: that step has none.
            var steps = new List<TutorialData>
            {
                MiniGameScene.Step("Vamos aprender a limpar os tanques."),
                MiniGameScene.Step("Veja: este tanque está poluído.", E.G6TratBioE1ShowFocoPoluicao),
                MiniGameScene.Step("Arraste uma planta até um tanque sujo para limpá-lo."),
                MiniGameScene.Step("Cuidado: os dejetos sólidos atravessam as fileiras e batem nas plantas.")
            };
            // The copy is shallow: only the third entry is replaced for Kinect, and the other
            // three are the same TutorialData objects in both lists.
            var kinect = new List<TutorialData>(steps);
            kinect[2] = MiniGameScene.Step("Feche a mão sobre uma planta, leve-a até um tanque sujo e abra a mão.");
            var f1 = scene.Tutorial<TratBioF1StartTutorial>("F1 Tutorial", steps, kinect);
            // The E1 controller is a child of the tutorial's object, handed to it through
            // E1ShowFocoPoluicao; the second step carries that event.
            f1.E1ShowFocoPoluicao = Ui.Child<G6TratBioE1ShowFocoPoluicaoController>("E1", f1.gameObject);
            guide.Fase1StartTutorial = f1;

            var f2 = new List<TutorialData>
            {
                MiniGameScene.Step("Agora a sujeira aparece em mais tanques ao mesmo tempo."),
                MiniGameScene.Step("Leve cada planta para onde ela for mais útil.")
            };
            // One list is passed for both modes, so phase 2 shows the same steps on either.
            guide.Fase2Start = scene.Tutorial<TutorialController>("F2 Tutorial", f2, f2);
        }
    }
}
