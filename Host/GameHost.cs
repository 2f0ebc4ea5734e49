/*
 * Drives the game from typed commands. Start clears every root object, resets input, the Kinect
 * feed and the game's static fields, sets the data and game folders, registers placeholder art and
 * scene builders, loads a scene and runs one frame. Execute splits a line into words, and Run maps
 * the first word to changes on Input or KinectFeed and then advances PlayerLoop by frames or
 * seconds. Show lists what is active on screen. The Kinect flag that Start stores decides whether
 * body, joint, hand and face commands run and whether Show prints cursor places.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Windows.Kinect;

namespace Host
{
    /// <summary>
    /// The player: sets the folders, registers the scene builders and the placeholder art, loads the
    /// first scene and turns typed commands into input and frames.
    /// </summary>
    public static class GameHost
    {
        /// <summary>
        /// Set by Start; KinectCommand refuses to run without it, and Place prints nothing without
        /// it.
        /// </summary>
        public static bool Kinect { get; private set; }
        /// <summary>
        /// Set by the quit command so the caller can tell the run has ended; cleared again by
        /// Start.
        /// </summary>
        public static bool Quit { get; private set; }

        /// <summary>
        /// Starts the game as a new run of the program would: the engine and the game's static state
        /// are reset, then SCENE is loaded and one frame runs.
        /// </summary>
        public static void Start(string dataDir, bool kinect, string scene)
        {
            Kinect = kinect;
            Quit = false;
            // Only roots are taken, since destroying a root takes its children with it; the query
            // is turned into a list before anything is destroyed.
            foreach (GameObject go in GameObject.All.Where(x => x && x.transform.parent == null).ToList())
                UnityEngine.Object.DestroyImmediate(go);
            // The mouse goes to the origin with no button held and the tilt goes to zero, so input
            // from an earlier run does not carry over.
            Input.SetMouse(Vector3.zero, false);
            Input.SetAcceleration(Vector3.zero);
            KinectFeed.Reset();
            KinectFeed.SensorConnected = kinect;
            ResetGameStatics();

            // Without dataDir the folder is .water-minigames under the user profile; GetFullPath
            // turns a relative dataDir into an absolute path based on the current directory.
            Application.persistentDataPath = System.IO.Path.GetFullPath(dataDir ??
                System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".water-minigames"));
            // The Kinect version saves under Application.dataPath (GameController.DataPath): there the
            // data folder stands for it, and the game folder still serves Resources.
            Application.dataPath = kinect ? Application.persistentDataPath : FindGameFolder();
            Resources.GameFolder = kinect ? FindGameFolder() : null;

            Art.Register();
            Scenes.Register();

            SceneManager.LoadSceneNow(scene);
            PlayerLoop.RunFrame();
        }

        /// <summary>
        /// Runs one typed command (PLAN.md); returns what it prints.
        /// </summary>
        public static string Execute(string line)
        {
            // Empty entries are dropped, so "wait  2" reads the same as "wait 2"; a blank line
            // returns empty text and prints nothing.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;

            string output = string.Empty;
            try
            {
                output = Run(words);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
            {
                // Only the four listed exception types become text, for example "Can't click Foo:
                // No active object named Foo"; any other exception propagates to the caller.
                output = "Can't " + line.Trim() + ": " + e.Message + "\n";
            }

            // The same text is both printed and returned.
            Console.Write(output);
            return output;
        }

        /// <summary>
        /// Carries out one command; throws when it names no object or can't be read.
        /// </summary>
        static string Run(string[] words)
        {
            string output = string.Empty;
            switch (words[0])
            {
                case "wait":
                    PlayerLoop.RunSeconds(Number(words[1]));
                    break;
                case "click":
                    // The rest of the line is joined back together, so a name with spaces such as
                    // "click Botao Jogar" finds "Botao Jogar".
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "key":
                    // The key name ignores case; the key is held for one frame and released for
                    // the next, so the game sees both the press and the release.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                    Input.SetKey(key, true);
                    PlayerLoop.RunFrame();
                    Input.SetKey(key, false);
                    PlayerLoop.RunFrame();
                    break;
                case "mouse":
                    // A fourth word of "down" holds the button and any other fourth word releases
                    // it; with only x and y given, the button keeps its current state.
                    bool held = words.Length > 3 ? words[3] == "down" : Input.GetMouseButton(0);
                    Input.SetMouse(new Vector3(Number(words[1]), Number(words[2]), 0), held);
                    PlayerLoop.RunFrame();
                    break;
                case "drag":
                    // Words are read in x y pairs, and an odd trailing word is ignored; each pair
                    // is one frame with the button held, then one more frame releases it where the
                    // pointer stopped.
                    for (int i = 1; i + 1 < words.Length; i += 2)
                    {
                        Input.SetMouse(new Vector3(Number(words[i]), Number(words[i + 1]), 0), true);
                        PlayerLoop.RunFrame();
                    }
                    Input.SetMouse(Input.mousePosition, false);
                    PlayerLoop.RunFrame();
                    break;
                case "type":
                    InputField field = Find(words[1]).GetComponent<InputField>();
                    if (field == null) throw new ArgumentException(words[1] + " has no input field");
                    // The text is written straight into the field, with the words after the name
                    // joined by single spaces.
                    field.text = string.Join(" ", words.Skip(2));
                    PlayerLoop.RunFrame();
                    break;
                case "tilt":
                    Input.SetAcceleration(new Vector3(Number(words[1]), Number(words[2]), 0));
                    PlayerLoop.RunFrame();
                    break;
                case "body":
                case "joint":
                case "hand":
                case "face":
                    KinectCommand(words);
                    PlayerLoop.RunFrame();
                    break;
                case "show":
                    output = Show();
                    break;
                case "quit":
                    // Application.Quit is called as well, and Quit is set so the run's end can be
                    // seen from outside.
                    Application.Quit();
                    Quit = true;
                    break;
                default:
                    // An unknown command returns a message rather than throwing.
                    output = "Unknown command: " + words[0] + "\n";
                    break;
            }
            return output;
        }

        /// <summary>
        /// Invariant culture means "0.5" parses with a point in any locale; text that is not a
        /// number raises FormatException, which Execute reports.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// The active object named NAME, the latest one when several share the name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Inactive and destroyed objects never match, so a button on a hidden panel cannot be
            // clicked.
            GameObject found = GameObject.All.LastOrDefault(x => x && x.activeInHierarchy && x.name == name);
            if (found == null) throw new ArgumentException("No active object named " + name);
            return found;
        }

        /// <summary>
        /// Pointer enter, down, up, click and exit on the object, as the event system sends them for a tap.
        /// </summary>
        static void Click(string name)
        {
            GameObject target = Find(name);
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            // Handlers are taken from the target object only, so a click on a child label does not
            // reach a Button on its parent; one event data object is shared by all five calls.
            foreach (var handler in target.GetComponents<UnityEngine.EventSystems.IPointerEnterHandler>()) handler.OnPointerEnter(data);
            foreach (var handler in target.GetComponents<UnityEngine.EventSystems.IPointerDownHandler>()) handler.OnPointerDown(data);
            foreach (var handler in target.GetComponents<UnityEngine.EventSystems.IPointerUpHandler>()) handler.OnPointerUp(data);
            foreach (var handler in target.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>()) handler.OnPointerClick(data);
            // A touch that lifts also ends the hover.
            foreach (var handler in target.GetComponents<UnityEngine.EventSystems.IPointerExitHandler>()) handler.OnPointerExit(data);
            // One frame runs afterwards so the game can react to the click.
            PlayerLoop.RunFrame();
        }

        static void KinectCommand(string[] words)
        {
            // Execute catches this and prints, for example, "Can't hand Right Closed: hand needs
            // --kinect".
            if (!Kinect) throw new InvalidOperationException(words[0] + " needs --kinect");
            switch (words[0])
            {
                case "body":
                    // "on" turns tracking on, and any other word turns it off.
                    KinectFeed.BodyTracked = words[1] == "on";
                    break;
                case "joint":
                    // Setting a joint also marks the body as tracked, for example "joint HandRight
                    // 0.1 0.2 1.5".
                    KinectFeed.BodyTracked = true;
                    KinectFeed.SetJoint((JointType)Enum.Parse(typeof(JointType), words[1], true), Number(words[2]), Number(words[3]), Number(words[4]));
                    break;
                case "hand":
                    // The side word must be exactly "Right" to mean the right hand, and any other
                    // word means the left; the state name ignores case.
                    KinectFeed.SetHand(words[1] == "Right", (HandState)Enum.Parse(typeof(HandState), words[2], true));
                    break;
                case "face":
                    // "closed" shuts both eyes at once, and any other word opens both.
                    var closed = words[1] == "closed" ? Microsoft.Kinect.Face.DetectionResult.Yes : Microsoft.Kinect.Face.DetectionResult.No;
                    KinectFeed.SetFace(Microsoft.Kinect.Face.FaceProperty.LeftEyeClosed, closed);
                    KinectFeed.SetFace(Microsoft.Kinect.Face.FaceProperty.RightEyeClosed, closed);
                    break;
            }
        }

        /// <summary>
        /// What the screen shows: the scene, active texts, active buttons, the sounds playing and the
        /// world objects with colliders at their screen points; the Kinect cursor and select-hand bars.
        /// </summary>
        public static string Show()
        {
            var text = new StringBuilder();
            text.AppendLine("scene " + SceneManager.GetActiveScene().name);

            foreach (GameObject go in GameObject.All.Where(x => x && x.activeInHierarchy))
            {
                foreach (Text label in go.GetComponents<Text>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text)))
                    text.AppendLine("text " + go.name + ": " + label.text.Replace("\n", " ").Trim());
                foreach (TMPro.TMP_Text label in go.GetComponents<TMPro.TMP_Text>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text)))
                    text.AppendLine("text " + go.name + ": " + label.text.Replace("\n", " ").Trim());
                foreach (Button button in go.GetComponents<Button>())
                    text.AppendLine("button " + go.name + (button.interactable ? string.Empty : " (locked)") + Place(go));
                foreach (InputField field in go.GetComponents<InputField>())
                    text.AppendLine("field " + go.name + ": " + field.text);
                foreach (Toggle toggle in go.GetComponents<Toggle>())
                    text.AppendLine("toggle " + go.name + (toggle.isOn ? " on" : " off") + Place(go));
                foreach (KinectMouseHolder mouse in go.GetComponents<KinectMouseHolder>().Where(x => x.holder.gameObject.activeInHierarchy))
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "cursor at {0:0} {1:0}, hand {2}, fill {3:0.00}", mouse.holder.position.x,
                        mouse.holder.position.y, mouse.imgHand.sprite != null && mouse.imgHand.sprite.name.Contains("MaoDir") ? "right" : "left", mouse.imgToFill.fillAmount));
                foreach (MenuSelectHandHolder hand in go.GetComponents<MenuSelectHandHolder>())
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "bar {0}: {1:0.00}{2}", go.name, hand.imgBarToFill.fillAmount,
                        hand.imgSelection.color == Color.white ? string.Empty : " (raised)"));
                foreach (AudioSource source in go.GetComponents<AudioSource>().Where(x => x.audibleClip != null))
                    text.AppendLine("sound " + go.name + ": " + source.audibleClip.name);
                // Objects with colliders are listed only while a main camera exists; the point is
                // in screen pixels, measured from the bottom-left.
                if (go.GetComponent<Collider>() != null && Camera.main != null)
                {
                    Vector3 point = Camera.main.WorldToScreenPoint(go.transform.position);
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "object {0} at {1:0} {2:0}", go.name, point.x, point.y));
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// With --kinect, where the cursor must go for the object: its rect's centre in screen pixels
        /// (the canvases are overlays, whose world units are pixels).
        /// </summary>
        static string Place(GameObject go)
        {
            // Returns empty unless the Kinect flag is on and the object has a RectTransform.
            if (!Kinect || !(go.transform is RectTransform rt)) return string.Empty;
            // The rect's centre goes from local space to world space; for example, a centred rect
            // whose pivot sits at 960 540 prints " at 960 540".
            Vector3 centre = rt.TransformPoint(rt.rect.center);
            return string.Format(CultureInfo.InvariantCulture, " at {0:0} {1:0}", centre.x, centre.y);
        }

        /// <summary>
        /// The game folder beside the host: where Resources/ lies.
        /// </summary>
        static string FindGameFolder()
        {
            // Walks up from the host's base directory to the drive root, and the first ancestor
            // that contains the folder wins.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = System.IO.Path.Combine(dir.FullName, "001_PDollarGestureRecognizer");
                if (Directory.Exists(candidate)) return candidate;
            }
            throw new DirectoryNotFoundException("001_PDollarGestureRecognizer not found above " + AppContext.BaseDirectory);
        }

        /// <summary>
        /// A new run of the program starts with the game's static fields as their initialisers set
        /// them.
        /// </summary>
        static void ResetGameStatics()
        {
            // Generic type definitions are skipped, since their static fields cannot be set until
            // the type is closed.
            foreach (Type type in typeof(GameController).Assembly.GetTypes().Where(x => !x.IsGenericTypeDefinition))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields are left as they are; each other static field
                    // is set to zero for value types or null for references.
                    if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                // The static constructor then runs again to restore initialised values, so a field
                // declared as 5 goes to 0 and then back to 5; a type with no static constructor
                // keeps only the reset defaults.
                type.TypeInitializer?.Invoke(null, null);
            }
        }
    }
}
