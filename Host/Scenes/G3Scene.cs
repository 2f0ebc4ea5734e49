/*
 * Builds the solid-waste river mini-game scene in code. It registers the prefabs on first use,
 * takes the shared mini-game frame from MiniGameScene, and points the main camera straight down at
 * the river. It then fills the waste controller's fields: level tables, waste prefabs, spawn and
 * holder transforms, the throw arc, and the water, finish and damage volumes. Player adds the
 * moving player and both avatars, then Guide adds the dialogues and tutorials; Guide hands
 * game.character to the throw event, so Player must run first. PlaceText rewrites a text each
 * frame on every waste object and on the player.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using E = TutorialEventsType;

namespace Host
{
    /// <summary>
    /// SCN_G3_DejetosSolidos: the shared mini-game part, the waste controller with its level configs and
    /// prefabs, the river seen from above (spawn line 20 units ahead, the player's line at 0, the damage line
    /// behind it), the player with its area and avatar, the shot button, and the guide's dialogues and tutorials.
    /// </summary>
    internal static class G3Scene
    {
        /// <summary>
        /// Resource path prefix used by the lookup in Build, the three waste loads and every
        /// registration in RegisterPrefabs; the loads only find what was registered under the same
        /// prefix.
        /// </summary>
        const string Prefabs = "ArtsContents/Minigames/G3 - Dejetos Solidos/Prefabs/";

        public static void Build()
        {
            // The shot prefab is the marker for the whole set, because RegisterPrefabs registers
            // all five prefabs together; a later Build finds it and reuses the earlier
            // registrations.
            if (Resources.Load(Prefabs + "PRF_G3_Tiro") == null) RegisterPrefabs();
            MiniGameScene scene = MiniGameScene.Build<DejSolGuide>(ScenesName.SCN_G3_DejetosSolidos);
            Transform camera = Camera.main.transform;
            // The camera sits 30 up over z 9 and pitches 90 degrees to look straight down, so the
            // screen's up is world +z, the direction the river runs.
            camera.position = new Vector3(0, 30, 9);
            camera.rotation = Quaternion.Euler(90, 0, 0);
            // Orthographic size is half the view's height: 13 gives 26 units of z, from about -4
            // to 22 around the centre z 9, which takes in the damage line at -2 and the spawn line
            // at 20.
            Camera.main.orthographicSize = 13;

            var game = Ui.Child<G3DejetosSolidosController>("Dejetos Solidos", scene.Game.gameObject);
            game.debug = new G3DejetosSolidosController.DebugConfig();
            // Both input modes share one list object, so editing a level changes both. Each level
            // has three stages; Stage takes the count of objects, the delay between spawns, the
            // speed and then waste type indices. For example, the last stage of Nível 2 spawns 3
            // objects, delay 2, speed 3.5, of types 0, 1 and 2.
            game.mobileLevelsConfig = game.kinectLevelsConfig = new List<G3DejSolConfig>
            {
                Level("Nível 1", Stage(2, 2, 2.5f, 0), Stage(2, 2, 2.5f, 0, 1), Stage(2, 2, 3, 0, 1)),
                Level("Nível 2", Stage(2, 2, 3, 0, 1), Stage(3, 2, 3, 0, 1), Stage(3, 2, 3.5f, 0, 1, 2)),
                Level("Nível 3", Stage(3, 2, 3, 0, 1, 2), Stage(3, 2, 3.5f, 0, 1, 2), Stage(4, 2, 3.5f, 0, 1, 2)),
                Level("Nível livre", Stage(2, 1.5f, 4, 0, 1, 2), Stage(2, 1.5f, 4, 0, 1, 2), Stage(2, 1.5f, 4, 0, 1, 2))
            };
            game.shootDelay = 0.3f;
            game.damagePerObject = 0.25f;
            // The index i sets both the type cast and the damage: Garrafa is type 0 with damage 1,
            // Sacola type 1 with damage 2, Pneu type 2 with damage 3. The order of this array
            // therefore fixes which type each prefab gets.
            game.objsPrefabs = new[] { "Garrafa", "Sacola", "Pneu" }.Select((x, i) => new G3DejSolObjsPrefabs { Name = x,
                Type = (DejSolObjType)i, Prefab = Resources.Load<DejSolObjHolder>(Prefabs + "PRF_G3_" + x), Damage = i + 1 }).ToList();

            GameObject root = game.gameObject;
            // The spawn line stands 20 units ahead of the player's line at z 0 and 2 above the
            // water's top.
            game.spawnHolder = World("Spawn", root, new Vector3(0, 2, 20)).transform;
            // The holder has no collider, so its x scale of 10 is the only width it carries.
            game.spawnHolder.localScale = new Vector3(10, 1, 1);
            game.trnHolderItens = World("Items", root, Vector3.zero).transform;
            game.trnHolderTiros = World("Shots", root, Vector3.zero).transform;
            // The arc a waste object is thrown along, from the spawn line down into the water.
            game.bezier = World("Arc", root, Vector3.zero).AddComponent<BezierCurve>();
            // The start has no offset, only a handle 2 units up, so the curve leaves its start
            // rising.
            game.bezier.startBezier = new BezierPoint { localHandler = new Vector3(0, 2, 0) };
            // The single end point lies 2.3 lower and 3 nearer the player than the start, with a
            // handle 1 up and 2 back. All values are local to the Arc object.
            game.bezier.bezierPoints = new[] { new BezierPoint { localPoint = new Vector3(0, -2.3f, -3), localHandler = new Vector3(0, 1, -2) } };

            GameObject water = World("Water", root, new Vector3(0, -0.1f, 10));
            water.tag = "Water";
            // The water is centred 10 ahead and is 14 wide and 30 long, so it spans x -7 to 7 and
            // z -5 to 25. Its top face is at y 0 (-0.1 plus half of 0.2). It is a trigger, so it
            // registers contacts without stopping anything.
            Box(water, new Vector3(14, 0.2f, 30), true);
            // The water's material, which MoveTexture copies and scrolls.
            water.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "MTL_Water" };
            game.waterTexture = water.AddComponent<MoveTexture>();
            // The finish is a solid, non-trigger wall at z 24, past the spawn line. At 30 wide it
            // is broader than the 14-wide water.
            Box(World("Finish", root, new Vector3(0, 0, 24)), new Vector3(30, 4, 1), false).tag = "Finish";
            // The damage trigger spans z -2.5 to -1.5, behind the player's line at 0. Waste that
            // gets past the player reaches it.
            Box(World("Damage", root, new Vector3(0, 0, -2)), new Vector3(14, 4, 1), true).gameObject.AddComponent<DejSolDamage>();

            game.btShot = Ui.Button("Shot", scene.GameCanvas, "Atirar");
            // On the sensor a punch shoots: the button is the tablet's.
            game.btShot.gameObject.SetActive(!GameHost.Kinect);
            // Must precede Guide, which reads game.character.
            Player(game);
            Guide(scene, game);
        }

        static G3DejSolConfig Level(string name, params G3DejSolLevelConfig[] stages)
        {
            return new G3DejSolConfig { Name = name, Config = stages.ToList() };
        }

        /// <summary>
        /// Converts the int indices into enum values. For example, Stage(3, 2, 3, 0, 1, 2) yields
        /// ObjectsToInstantiate 3, InstantiateDelay 2, ObjectsVelocity 3 and types 0, 1 and 2.
        /// </summary>
        static G3DejSolLevelConfig Stage(int objects, float delay, float speed, params int[] types)
        {
            return new G3DejSolLevelConfig { ObjectsToInstantiate = objects, InstantiateDelay = delay, ObjectsVelocity = speed,
                ObjsTypes = types.Select(x => (DejSolObjType)x).ToList() };
        }

        static GameObject World(string name, GameObject parent, Vector3 position)
        {
            var go = new GameObject(name);
            // With worldPositionStays false, the position set next is relative to the parent, not
            // to the world.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>
        /// The trigger flag decides whether other bodies pass through and raise trigger events
        /// (true) or collide (false).
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        static ParticleSystem Particles(GameObject go, bool loop, bool playOnAwake)
        {
            ParticleSystem particles = go.AddComponent<ParticleSystem>();
            ParticleSystem.MainModule main = particles.main;
            main.loop = loop;
            // Duration and start lifetime are both 0.5. The callers vary only loop and
            // playOnAwake: the sparks loop but wait to be played, the break effect plays once as
            // soon as it exists, and the splash does neither.
            main.duration = 0.5f;
            main.startLifetime = new ParticleSystem.MinMaxCurve(0.5f);
            particles.playOnAwake = playOnAwake;
            return particles;
        }

        /// <summary>
        /// The shot (a kinematic trigger flying ahead, with its sparks), the break effect, and one waste
        /// prefab a type: a kinematic body with its mesh, splash and break effect, and a text for show.
        /// </summary>
        static void RegisterPrefabs()
        {
            Resources.RegisterPrefab(Prefabs + "PRF_G3_Tiro", () =>
            {
                var shot = new GameObject("PRF_G3_Tiro");
                Box(shot, Vector3.one, true);
                // A kinematic body is moved only by MoveObject, at 15 units along +z, and lets the
                // trigger report contacts with the waste.
                shot.AddComponent<Rigidbody>().isKinematic = true;
                shot.AddComponent<MeshRenderer>();
                shot.AddComponent<MoveObject>().speed = new Vector3(0, 0, 15);
                shot.AddComponent<DejSolTiro>().faiscas = Particles(World("Faiscas", shot, Vector3.zero), true, false);
                return shot;
            });
            // The returned break effect is shared: every waste prefab's holder gets this one
            // object as partDestroy.
            GameObject effect = Resources.RegisterPrefab(Prefabs + "PRF_G3_Quebra", () =>
            {
                var go = new GameObject("PRF_G3_Quebra");
                Particles(go, false, true);
                go.AddComponent<ParticleDestroyController>();
                return go;
            });
            foreach (string name in new[] { "Garrafa", "Sacola", "Pneu" })
            {
                // Each foreach pass has its own name variable, so each factory builds the prefab
                // of its own name.
                Resources.RegisterPrefab(Prefabs + "PRF_G3_" + name, () =>
                {
                    var go = new GameObject("PRF_G3_" + name);
                    // The waste box is solid, not a trigger, and 1.2 wide in x.
                    Box(go, new Vector3(1.2f, 1, 1), false);
                    go.AddComponent<Rigidbody>().isKinematic = true;
                    World("Mesh", go, Vector3.zero).AddComponent<MeshRenderer>();
                    go.AddComponent<MoveObject>();
                    go.AddComponent<BlinkObject>();
                    DejSolObjHolder holder = go.AddComponent<DejSolObjHolder>();
                    holder.partWaterSplash = Particles(World("Splash", go, Vector3.zero), false, false);
                    holder.partDestroy = effect;
                    PlaceText place = go.AddComponent<PlaceText>();
                    place.text = go.AddComponent<Text>();
                    // Setting waste makes this waste's text include its remaining hits; the
                    // player's PlaceText leaves it null.
                    place.waste = holder;
                    return go;
                });
            }
        }

        /// <summary>
        /// The player on the river's near line: its area, a kinematic "Player" box, a text with its place, and
        /// the avatar with a male and a female character.
        /// </summary>
        static void Player(G3DejetosSolidosController game)
        {
            // The player starts at the controller's origin, on the river's near line z 0.
            GameObject player = World("Player", game.gameObject, Vector3.zero);
            player.tag = "Player";
            Box(player, Vector3.one, false);
            player.AddComponent<Rigidbody>().isKinematic = true;
            player.AddComponent<PlaceText>().text = player.AddComponent<Text>();

            PlayerMoviment moviment = player.AddComponent<PlayerMoviment>();
            moviment.trnPlayer = player.transform;
            moviment.trnClampArea = World("Player Area", game.gameObject, Vector3.zero).transform;
            // PlayerMoviment is given this transform as the area; its x scale 9 is the area's only
            // extent, with y and z at 0.
            moviment.trnClampArea.localScale = new Vector3(9, 0, 0);
            moviment.moveHorizontal = true;
            // On the sensor the player moves by leaning sideways (the tablet's tilt ignores this).
            moviment.moveHorizontalSteady = true;
            // Only horizontal movement is enabled, so only the x parts of the speed, dead zones
            // and limits below matter here. The dead zone is ±0.1 and the limits ±0.5.
            moviment.playerSpeed = new Vector3(6, 0, 0);
            moviment.deathZonePositive = new Vector3(0.1f, 0.1f, 0);
            moviment.deathZoneNegative = new Vector3(-0.1f, -0.1f, 0);
            moviment.limitPositive = new Vector3(0.5f, 0.5f, 0);
            moviment.limitNegative = new Vector3(-0.5f, -0.5f, 0);
            game.playerMovimentRef = moviment;

            game.character = World("Avatar", player, Vector3.zero).AddComponent<KinectCharacter>();
            game.character.maleChar = Character("Male", game.character.gameObject, true);
            game.character.femaleChar = Character("Female", game.character.gameObject, false);
            // The avatar rig is built only with the sensor; on the tablet the two characters stay
            // as built here.
            if (GameHost.Kinect) KinectAvatar.Build(game.character, Quaternion.Euler(-90, 180, 0));
        }

        static PlayerCharHolder Character(string name, GameObject parent, bool male)
        {
            GameObject go = World(name, parent, Vector3.zero);
            PlayerCharHolder holder = go.AddComponent<PlayerCharHolder>();
            holder.animator = go.AddComponent<Animator>();
            holder.controller = new RuntimeAnimatorController("ANC_G3_" + name);
            holder.maleChar = male;
            return holder;
        }

        /// <summary>
        /// Puts an object's place (x across the river, z ahead of the player) into its text, for show, and for
        /// waste the hits it still takes to break.
        /// </summary>
        sealed class PlaceText : MonoBehaviour
        {
            /// <summary>
            /// The holder's private "resistencia" field is looked up once for the whole class. Each
            /// frame reads it with GetValue and casts it to int.
            /// </summary>
            static readonly FieldInfo Resistencia = typeof(DejSolObjHolder).GetField("resistencia", BindingFlags.Instance | BindingFlags.NonPublic);

            public Text text;
            public DejSolObjHolder waste;

            /// <summary>
            /// Runs after the frame's Update movement, so the text shows the final place. The
            /// invariant culture keeps the decimal point a dot: local x -2.04, z 7.5 gives "x -2.0
            /// z 7.5". Max(1, ...) never shows fewer than 1 hit, so a resistance of 0 reads "hits
            /// left 1". A null waste, as on the player, adds nothing.
            /// </summary>
            void LateUpdate()
            {
                Vector3 p = transform.localPosition;
                text.text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "x {0:0.0} z {1:0.0}", p.x, p.z)
                    + (waste ? ", hits left " + Mathf.Max(1, (int)Resistencia.GetValue(waste)) : "");
            }
        }

        static void Guide(MiniGameScene scene, G3DejetosSolidosController game)
        {
            GuideGO guide = scene.Guide.references;
            guide.Fase1StartDialogue = scene.Dialogue<DejSolF1StartDialogue>("F1 Start",
                "O rio está cheio de lixo!", "Vamos quebrar o lixo antes que ele passe por nós.");
            guide.Fase1End = scene.Dialogue<DejSolF1End>("F1 End", "O rio já está mais limpo.");
            guide.Fase2End = scene.Dialogue<DejSolF2End>("F2 End", "Nem o lixo mais duro passou!");
            guide.Fase3End = scene.Dialogue<DejSolF3End>("F3 End", "O rio está limpo de novo!");

            // A tutorial starts its first step inside base Init, before its events are added: that step has none.
            TutorialData intro = MiniGameScene.Step("Vamos aprender a limpar o rio.");
            var tablet = new List<TutorialData>
            {
                intro,
                MiniGameScene.Step("Toque em Atirar para quebrar o lixo.", E.G3DejSolE1ThrowObject),
                MiniGameScene.Step("Incline o tablet para ir até a marca.", E.G3DejSolE2MovePlayer)
            };
            var kinect = new List<TutorialData>
            {
                intro,
                MiniGameScene.Step("Dê um soco em direção à tela para quebrar o lixo.", E.G3DejSolE1ThrowObject),
                MiniGameScene.Step("Incline o corpo para ir até a marca.", E.G3DejSolE2MovePlayer)
            };
            var f1 = scene.Tutorial<DejSolF1StartTutorial>("F1 Tutorial", tablet, kinect);
            // The throw event gets the avatar the player shows.
            var e1 = Ui.Child<G3DejSolE1ThrowObjectController>("E1", f1.gameObject);
            e1.character = game.character;
            f1.E1ThrowObject = e1;
            GameObject mark = Ui.Child<G3DejSolE2MovePlayerController>("E2", f1.gameObject).gameObject;
            // The move target is a 1-unit trigger box 3 units to the side of its parent.
            mark.transform.localPosition = new Vector3(3, 0, 0);
            Box(mark, Vector3.one, true);
            f1.E2MovePlayer = mark.GetComponent<G3DejSolE2MovePlayerController>();
            guide.Fase1StartTutorial = f1;

            var steps = new List<TutorialData>
            {
                MiniGameScene.Step("Agora vem lixo mais resistente."),
                MiniGameScene.Step("Cada um mostra quantos acertos ainda aguenta.")
            };
            // The same list serves both modes, and neither step waits for an event.
            guide.Fase2Start = scene.Tutorial<DejSolF2Start>("F2 Tutorial", steps, steps);
        }
    }
}
