/*
 * Builds the pollution-sources river game. It registers the particle and item prefabs on first
 * use, takes the shared frame, and turns the game camera into a perspective camera looking down
 * from 9 units up. It lays out a "River" object holding the water, far bank, four trigger walls
 * and three receivers. The controller then gets its level tables, spawn and destroy areas, aim
 * arrow and line, raycast masks, a player area with male and female avatars whose hand triggers
 * catch items, and a tilt-driven PlayerMoviment; Guide comes last. Describe puts an ItemText on
 * items, hands, receivers and the arrow, which writes each frame what that object is and where it
 * lies on the water.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using E = TutorialEventsType;
using Tipo = FontesDePoluicaoTipo;

namespace Host
{
    /// <summary>
    /// SCN_G5_FontesDePoluicao: the shared mini-game part and a river seen from above (the main camera
    /// looks down at the water, y = 0): items come in at the left edge and drift right (+x); the down wall
    /// lies past the right edge, the up wall past the left edge, the left and right walls along the far
    /// (+z) and near banks; the three receivers stand before the far bank; the player moves over the water
    /// with tilt, its avatar's hands catching items. Also the controller's level configs, the item
    /// prefabs and the guide's dialogues and tutorials.
    /// </summary>
    internal static class G5Scene
    {
        const string Prefabs = "ArtsContents/MiniGames/G5 - Fontes de Poluicao/Prefabs/";
        /// <summary>
        /// Layer numbers: walls, receivers and hands use 2, Unity's built-in Ignore Raycast layer;
        /// the water uses 4, the built-in Water layer; the far bank uses 9.
        /// </summary>
        const int Triggers = 2, Water = 4, Cenario = 9;
        /// <summary>
        /// This order sets the receivers from left to right and makes Tipos.Take(1) give only
        /// Organico.
        /// </summary>
        static readonly Tipo[] Tipos = { Tipo.Organico, Tipo.Quimico, Tipo.Algas };

        public static void Build()
        {
            // The Organico item is the marker that the whole set is already registered.
            if (Resources.Load(Prefabs + "GameObjects/PRF_G5_Organico", typeof(GameObject)) == null)
            {
                // Grab and hit are empty objects, and all three item prefabs share these two.
                GameObject grab = Resources.RegisterPrefab(Prefabs + "Particles/PRF_G5_Grab", () => new GameObject("PRF_G5_Grab"));
                GameObject hit = Resources.RegisterPrefab(Prefabs + "Particles/PRF_G5_Hit", () => new GameObject("PRF_G5_Hit"));
                foreach (Tipo tipo in Tipos)
                    Resources.RegisterPrefab(Prefabs + "GameObjects/PRF_G5_" + tipo, () => Item(tipo, grab, hit));
            }
            MiniGameScene scene = MiniGameScene.Build<FontesPoluicaoGuide>(ScenesName.SCN_G5_FontesDePoluicao);

            // The first Camera found under the game object.
            Camera camera = scene.Game.GetComponentInChildren<Camera>();
            camera.orthographic = false;
            camera.transform.position = new Vector3(0, 9, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);

            // The River object is made at the scene root, so its children's positions are world
            // positions.
            var board = new GameObject("River").transform;
            // A solid 40 by 40 box whose top face is at y 0 (-0.5 plus half of 1). raycastMask
            // selects only its layer, so aim rays stop on the water's surface.
            Box("Water", board, Water, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40), false);
            // The far bank spans z 4.5 to 8, beyond the left wall at z 5.
            Box("Far Bank", board, Cenario, new Vector3(0, 0, 6.25f), new Vector3(40, 2, 3.5f), false);
            // The up and down walls fill x -11 to -10 and 10 to 11 and run z -7 to 7. The left and
            // right walls span x -11 to 11 at z about ±5, so the four meet and close the area x
            // -10 to 10, z -4.75 to 4.75.
            Wall("Up Wall", board, FontesPoluicaoWall.Wall.up, new Vector3(-10.5f, 0, 0), new Vector3(1, 2, 14));
            Wall("Down Wall", board, FontesPoluicaoWall.Wall.down, new Vector3(10.5f, 0, 0), new Vector3(1, 2, 14));
            Wall("Left Wall", board, FontesPoluicaoWall.Wall.left, new Vector3(0, 0, 5), new Vector3(22, 2, 0.5f));
            Wall("Right Wall", board, FontesPoluicaoWall.Wall.right, new Vector3(0, 0, -5), new Vector3(22, 2, 0.5f));

            var game = Ui.Child<G5FontesDePoluicaoController>("Fontes de Poluicao", scene.Game.gameObject);
            game.debug = new G5FontesDePoluicaoController.DebugConfig();
            Tipo[] two = { Tipo.Organico, Tipo.Quimico };
            // Both modes share one list. Stage takes objects, delay, velocity, whether wrong items
            // are refused, whether a wrong move damages, and the types. For example, Nível 1's
            // first stage spawns 3 Organico items, delay 3, velocity 1.2.
            game.mobileLevelsConfig = game.kinectLevelsConfig = new List<G5FontesPoluicaoConfig>
            {
                Level("Nível 1", Stage(3, 3, 1.2f, true, false, Tipos.Take(1)), Stage(3, 3, 1.2f, true, false, two), Stage(4, 2.5f, 1.5f, true, false, two)),
                Level("Nível 2", Stage(3, 3, 1.5f, true, false, Tipos), Stage(4, 2.5f, 1.5f, true, true, Tipos), Stage(4, 2.5f, 1.8f, true, true, Tipos)),
                Level("Nível 3", Stage(3, 1.5f, 2, false, true, Tipos), Stage(4, 1.5f, 2.2f, false, true, Tipos), Stage(4, 1.2f, 2.5f, false, true, Tipos)),
                Level("Nível livre", Stage(5, 1.5f, 2.5f, false, true, Tipos), Stage(5, 1.5f, 2.5f, false, true, Tipos), Stage(5, 1.5f, 2.5f, false, true, Tipos))
            };
            // The receivers stand at x -5, 0 and 5, at z 4, each 3 wide and 1 deep (z 3.5 to 4.5),
            // just short of the left wall: Organico on the left, Quimico in the middle, Algas on
            // the right.
            game.receivers = Tipos.Select((tipo, i) => Receiver(board, tipo, new Vector3(-5 + 5 * i, 0, 4))).ToList();
            game.trnSpawnArea = new GameObject("Spawn Area").transform;
            game.trnObjectsParent = new GameObject("Objects").transform;
            game.align = Ui.Child<AlignWithCamera>("Align With Camera", board.gameObject);
            game.align.trnSpawn = game.trnSpawnArea;
            game.align.trnDestroy = new GameObject("Destroy Area").transform;
            var arrow = new GameObject("Arrow");
            // Describe turns the arrow's transform into a RectTransform, so spriteArrow is taken
            // after it.
            Describe(arrow);
            arrow.SetActive(false);
            game.spriteArrow = arrow.transform;
            game.lineRendererInverse = new GameObject("Aim Line").AddComponent<LineRenderer>();
            // Two positions, for the line's start and end.
            game.lineRendererInverse.positionCount = 2;
            game.lineRendererInverse.gameObject.SetActive(false);
            // Bit masks: 1 << 4 is 16, the water's layer alone; 1 << 0 is 1, the Default layer the
            // items use.
            game.raycastMask = 1 << Water;
            game.objectMask = 1 << 0;

            // The player's local x and y run along the water's x and z.
            Transform area = new GameObject("Player Area").transform;
            // Rotating 90 degrees about x turns local +y into world +z and local +z into world -y.
            area.rotation = Quaternion.Euler(90, 0, 0);
            Transform clamp = Node("Clamp Area", area, new Vector3(0, -1, 0));
            // The clamp centre at local y -1 maps to world z -1. A scale of 16 by 7 then spans
            // about x -8 to 8 and z -4.5 to 2.5, inside the walls.
            clamp.localScale = new Vector3(16, 7, 1);
            // The player starts at world z -3, toward the near bank.
            Transform player = Node("Player", area, new Vector3(0, -3, 0));
            game.character = Node("Avatar", player, Vector3.zero).gameObject.AddComponent<KinectCharacter>();
            game.character.maleChar = Avatar("Male", game.character.transform, true, out game.rightHandMale, out game.leftHandMale);
            game.character.femaleChar = Avatar("Female", game.character.transform, false, out game.rightHandFemale, out game.leftHandFemale);
            if (GameHost.Kinect)
            {
                // The avatar lies on the water facing the camera; each hand's trigger follows the hand bone that the
                // player's hand of that side moves (the player's right moves the avatar's left, as in a mirror).
                KinectAvatar.Build(game.character, Quaternion.Euler(0, 180, 0));
                // The parent is read before SetParent, while it is still the PlayerCharHolder the
                // hand was built under.
                foreach (FontesPoluicaoHand hand in new[] { game.rightHandMale, game.leftHandMale, game.rightHandFemale, game.leftHandFemale })
                {
                    Animator animator = hand.transform.parent.GetComponent<PlayerCharHolder>().animator;
                    hand.transform.SetParent(animator.GetBoneTransform(hand.name.StartsWith("Right") ? HumanBodyBones.LeftHand : HumanBodyBones.RightHand), false);
                    hand.transform.localPosition = Vector3.zero;
                }
            }

            var moviment = Ui.Child<PlayerMoviment>("Player Moviment", scene.Game.gameObject);
            moviment.trnPlayer = player;
            moviment.trnClampArea = clamp;
            // Both axes move; in the player's local frame y is world z.
            moviment.moveHorizontal = moviment.moveVertical = true;
            moviment.playerSpeed = new Vector3(5, 5, 0);
            // Tilt y reads 0.167 more than the device gives (PlayerMoviment): level lies inside the dead zone.
            moviment.deathZonePositive = new Vector3(0.1f, 0.25f, 0);
            moviment.deathZoneNegative = new Vector3(-0.1f, 0.05f, 0);
            // The limits are uneven on y: -0.3 down against 0.6 up. On x they are ±0.5.
            moviment.limitPositive = new Vector3(0.5f, 0.6f, 0);
            moviment.limitNegative = new Vector3(-0.5f, -0.3f, 0);

            // Guide places its tutorial markers on the board.
            Guide(scene, board);
        }

        static G5FontesPoluicaoConfig Level(string name, params G5FontesPoluicaoLevelConfig[] stages)
        {
            return new G5FontesPoluicaoConfig { Name = name, Config = stages.ToList() };
        }

        static G5FontesPoluicaoLevelConfig Stage(int objects, float delay, float velocity, bool notAbsorbWrong, bool damageWrong, IEnumerable<Tipo> tipos)
        {
            // ToList materialises the types, including the lazy Tipos.Take(1).
            return new G5FontesPoluicaoLevelConfig { ObjectsToInstantiate = objects, InstantiateDelay = delay, ObjectsVelocity = velocity,
                NotAbsorbWrongItens = notAbsorbWrong, DamagePerWrongMove = damageWrong, ObjsTypes = tipos.ToList() };
        }

        static Transform Node(string name, Transform parent, Vector3 localPosition)
        {
            var node = new GameObject(name).transform;
            node.SetParent(parent, false);
            node.localPosition = localPosition;
            return node;
        }

        /// <summary>
        /// The layer goes on the new node.
        /// </summary>
        static BoxCollider Box(string name, Transform parent, int layer, Vector3 position, Vector3 size, bool trigger)
        {
            BoxCollider box = Node(name, parent, position).gameObject.AddComponent<BoxCollider>();
            box.gameObject.layer = layer;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        static void Wall(string name, Transform parent, FontesPoluicaoWall.Wall type, Vector3 position, Vector3 size)
        {
            Box(name, parent, Triggers, position, size, true).gameObject.AddComponent<FontesPoluicaoWall>().wallType = type;
        }

        static FontesPoluicaoReceiver Receiver(Transform parent, Tipo tipo, Vector3 position)
        {
            // A trigger named after its type, for example "Receiver Quimico".
            var receiver = Box("Receiver " + tipo, parent, Triggers, position, new Vector3(3, 2, 1), true).gameObject.AddComponent<FontesPoluicaoReceiver>();
            receiver.fonteEsperada = tipo;
            Describe(receiver.gameObject);
            // Made after Describe, so it sits under the new RectTransform. At z 0.5 it is on the
            // receiver's face toward the far bank.
            receiver.particlePosition = Node("Particles", receiver.transform, new Vector3(0, 0, 0.5f));
            return receiver;
        }

        /// <summary>
        /// One avatar (male or female) with its animator and two hands, triggers beside its body.
        /// </summary>
        static PlayerCharHolder Avatar(string name, Transform player, bool male, out FontesPoluicaoHand right, out FontesPoluicaoHand left)
        {
            PlayerCharHolder avatar = Node(name, player, Vector3.zero).gameObject.AddComponent<PlayerCharHolder>();
            avatar.maleChar = male;
            avatar.animator = avatar.gameObject.AddComponent<Animator>();
            // Each hand is a 1-unit trigger on layer 2, at y 0.3 beside the body, with a text of
            // its own; the right hand is at x 0.9 and the left at -0.9.
            FontesPoluicaoHand Hand(string side, float x)
            {
                var hand = Box(side + " Hand " + name, avatar.transform, Triggers, new Vector3(x, 0.3f, 0), Vector3.one, true).gameObject.AddComponent<FontesPoluicaoHand>();
                Describe(hand.gameObject);
                return hand;
            }
            right = Hand("Right", 0.9f);
            left = Hand("Left", -0.9f);
            return avatar;
        }

        /// <summary>
        /// An item prefab: tagged "GameObject" on the Default layer (the controller's objectMask), a box and
        /// a rigidbody, the particles it leaves, and a text that shows it.
        /// </summary>
        static GameObject Item(Tipo tipo, GameObject grab, GameObject hit)
        {
            // The item prefab gets a tag but no collider here; its size is 0.5.
            var go = new GameObject("PRF_G5_" + tipo) { tag = "GameObject" };
            FontesPoluicaoObject item = go.AddComponent<FontesPoluicaoObject>();
            item.tipoDePoluicao = tipo;
            item.size = 0.5f;
            item.grabParticle = grab;
            item.hitParticle = hit;
            Describe(go);
            return go;
        }

        /// <summary>
        /// Gives the object its text (its transform becomes a RectTransform: take references after).
        /// </summary>
        static void Describe(GameObject go)
        {
            ItemText text = go.AddComponent<ItemText>();
            // The Text comes after ItemText and is handed to it.
            text.text = go.AddComponent<Text>();
        }

        /// <summary>
        /// Puts what an item, hand, receiver or the aiming arrow shows into its text, for show; places are
        /// on the water (x, z).
        /// </summary>
        sealed class ItemText : MonoBehaviour
        {
            public Text text;

            void LateUpdate()
            {
                // Components are looked up every frame and tested in order: item, hand, receiver.
                // Anything else is taken to be the aiming arrow.
                var item = GetComponent<FontesPoluicaoObject>();
                var hand = GetComponent<FontesPoluicaoHand>();
                var receiver = GetComponent<FontesPoluicaoReceiver>();
                Vector3 p = transform.position;
                string place = string.Format(CultureInfo.InvariantCulture, "at x {0:0.0} z {1:0.0}", p.x, p.z);
                // The state name is lowercased.
                if (item) text.text = item.tipoDePoluicao + ", " + item.CurrentState.ToString().ToLowerInvariant() + ", " + place;
                else if (hand) text.text = "hand " + place + (hand.holdedObject ? ", holds " + hand.holdedObject.name : ", empty");
                else if (receiver) text.text = "receiver for " + receiver.fonteEsperada + " " + place;
                else text.text = string.Format(CultureInfo.InvariantCulture, "throw towards x {0:0.00} z {1:0.00}, strength {2:0.0}",
                    transform.forward.x, transform.forward.z, transform.localScale.z);
            }
        }

        static void Guide(MiniGameScene scene, Transform board)
        {
            GuideGO guide = scene.Guide.references;
            guide.Fase1StartDialogue = scene.Dialogue<FontesPoluicaoF1StartDialogue>("F1 Start",
                "Muitas fontes jogam poluição no rio.", "Vamos recolher a poluição e levá-la ao coletor certo!");
            guide.Fase1End = scene.Dialogue<FontesPoluicaoF1End>("F1 End", "O rio já está mais limpo.");
            guide.Fase2End = scene.Dialogue<FontesPoluicaoF2End>("F2 End", "Você separou os químicos e as algas!");
            guide.Fase3End = scene.Dialogue<FontesPoluicaoF3End>("F3 End", "Todas as fontes de poluição foram tratadas!");

            // A tutorial starts its first step inside base Init, before its events are added: that step has none.
            var steps = new List<TutorialData>
            {
                MiniGameScene.Step("Vamos aprender a limpar o rio."),
                MiniGameScene.Step("Este é um resíduo orgânico.", E.G5FontPoluicaoE1ShowObject),
                MiniGameScene.Step("Incline o tablet para andar e pegue o resíduo com as mãos.", E.G5FontPoluicaoE2MoveAndGrabObject),
                MiniGameScene.Step("Toque no resíduo, arraste para trás e solte para jogá-lo.", E.G5FontPoluicaoE3ThrowObject),
                MiniGameScene.Step("Pegue este resíduo orgânico e jogue-o no coletor de orgânicos.", E.G5FontPoluicaoE4ThrowObjectOrganico)
            };
            // A copy, so replacing two sensor steps leaves the tablet list as it was. The replaced
            // steps keep their events; only the wording changes.
            var kinect = new List<TutorialData>(steps);
            kinect[2] = MiniGameScene.Step("Mova o quadril para os lados e incline o corpo para andar; toque o resíduo com a mão.", E.G5FontPoluicaoE2MoveAndGrabObject);
            kinect[3] = MiniGameScene.Step("Dobre o braço e estique-o de uma vez para jogar o resíduo.", E.G5FontPoluicaoE3ThrowObject);
            var f1 = scene.Tutorial<FontesPoluicaoF1StartTutorial>("F1 Tutorial", steps, kinect);
            var e1 = Ui.Child<G5FontPoluicaoE1ShowObjectController>("E1", f1.gameObject);
            var e2 = Ui.Child<G5FontPoluicaoE2MoveAndGrabObjectController>("E2", f1.gameObject);
            var e3 = Ui.Child<G5FontPoluicaoE3ThrowObjectController>("E3", f1.gameObject);
            var e4 = Ui.Child<G5FontPoluicaoE4ThrowObjectOrganicoController>("E4", f1.gameObject);
            // The show-object event's place is on the board at x -3.5, z -2.7, near the up wall;
            // the E4 place mirrors it at x 4.5.
            e1.position = Node("E1 Place", board, new Vector3(-3.5f, 0, -2.7f));
            e1.tipo = e4.tipo = Tipo.Organico;
            e1.delay = 2;
            // E1 and E2 name their next event; E3 and E4 name none.
            e1.nextEvent = e2;
            e2.nextEvent = e3;
            e4.position = Node("E4 Place", board, new Vector3(4.5f, 0, -2.7f));
            f1.E1ShowObject = e1;
            f1.E2MoveAndGrabObject = e2;
            f1.E3ThrowObject = e3;
            f1.E4ThrowObjectOrganico = e4;
            guide.Fase1StartTutorial = f1;

            // The variable is reused for phase 2.
            steps = new List<TutorialData>
            {
                MiniGameScene.Step("Agora o rio traz outros tipos de poluição."),
                MiniGameScene.Step("Pegue o resíduo químico e jogue-o no coletor de químicos.", E.G5FontPoluicaoE5ThrowObjectQuimico),
                MiniGameScene.Step("Pegue as algas e jogue-as no coletor de algas.", E.G5FontPoluicaoE6ThrowObjectAlgas)
            };
            var f2 = scene.Tutorial<FontesPoluicaoF2Start>("F2 Tutorial", steps, steps);
            var e5 = Ui.Child<G5FontPoluicaoE5ThrowObjectQuimicoController>("E5", f2.gameObject);
            var e6 = Ui.Child<G5FontPoluicaoE6ThrowObjectAlgasController>("E6", f2.gameObject);
            // Phase 2 reuses the phase-1 places: the chemical item appears where E1's did and the
            // algae where E4's did.
            e5.position = e1.position;
            e6.position = e4.position;
            e5.tipo = Tipo.Quimico;
            e6.tipo = Tipo.Algas;
            f2.E5ThrowObjectQuimico = e5;
            f2.E6ThrowObjectAlgas = e6;
            guide.Fase2Start = f2;
        }
    }
}
