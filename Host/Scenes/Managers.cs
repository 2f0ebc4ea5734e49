/*
 * Builds the root GameController object every scene starts from and returns its controller.
 * Children are created in this order: time controller, then camera controller with a main and a
 * canvas camera, then canvas controller with the pop-up canvas and loading screen. The pop-up and
 * user controllers, the audio with its background music, and the audio effects controller follow,
 * while the event system goes at the scene root. BuildPopUpCanvas and BuildAudio only fill
 * components that Build has already created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// The GameController object that every scene holds: the managers under it, the cameras, the
    /// canvas controller with the pop-up canvas and the loading screen, and the event system.
    /// </summary>
    internal static class Managers
    {
        public static GameController Build(ScenesName scene)
        {
            var root = new GameObject("Game Controller");
            // The GameController tag lets other code find this root by tag.
            root.tag = "GameController";
            GameController game = root.AddComponent<GameController>();
            // Kinect mode is fixed here, at build time, from the host's flag.
            game.ForceKinect = GameHost.Kinect;

            Ui.Child<TimeController>("Time Controller", root);

            CameraController cameras = Ui.Child<CameraController>("Camera Controller", root);
            // The controller's holder is its own transform, under which both cameras are placed.
            cameras.holder = cameras.transform;
            var main = new GameObject("Main Camera");
            main.tag = "MainCamera";
            main.transform.SetParent(cameras.transform, false);
            // z -10 puts the main camera in front of objects at z 0; the G6 scene later moves and
            // turns it.
            main.transform.position = new Vector3(0, 0, -10);
            Camera camera = main.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;
            main.AddComponent<CameraHolder>().type = CameraType.Main;
            // The camera the canvases are seen through: its world units are the overlay canvases' screen pixels.
            var ui = new GameObject("Canvas Camera");
            ui.transform.SetParent(cameras.transform, false);
            // Example: size 540 shows 1080 units vertically, y 0 to 1080 around 540; at a 16:9
            // aspect the width is 1920, x 0 to 1920, so canvas pixel (960, 540) sits at the view's
            // centre.
            ui.transform.position = new Vector3(960, 540, -100);
            Camera uiCamera = ui.AddComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = 540;
            ui.AddComponent<CameraHolder>().type = CameraType.Canvas;

            // The canvas controller must exist before BuildPopUpCanvas, which parents the pop-up
            // canvas under it and stores the loading screen on it.
            CanvasController canvases = Ui.Child<CanvasController>("Canvas Controller", root);
            BuildPopUpCanvas(canvases);

            Ui.Child<PopUpController>("PopUp Controller", root);
            Ui.Child<UserController>("User Controller", root);
            BuildAudio(root, scene);
            Ui.Child<AudioEffectsController>("Audio Effects Controller", root);

            // The event system sits at the scene root, outside the Game Controller; UI buttons
            // such as the pop-up's get no clicks without one.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return game;
        }

        /// <summary>
        /// The pop-up window (title, message, Sim/Não/OK) and the loading screen with its tip.
        /// </summary>
        static void BuildPopUpCanvas(CanvasController canvases)
        {
            CanvasHolder canvas = Ui.Canvas("PopUp Canvas", canvases.transform, CanvasType.popUpCanvas);

            PopUpHolder holder = Ui.Add<PopUpHolder>("PopUp", canvas.transform);
            holder.goHolder = Ui.Node("PopUp Window", holder.transform, false);
            Transform window = holder.goHolder.transform;
            holder.txtTitle = Ui.Label("PopUp Title", window);
            holder.txtMsg = Ui.Add<TMPro.TextMeshProUGUI>("PopUp Message", window);
            // Yes and No get no caption at creation; their label texts are kept on the holder,
            // while OK gets a fixed caption and no label reference.
            holder.btYes = Ui.Button("PopUp Yes", window, null);
            holder.txtYes = Ui.Label("PopUp Yes Label", holder.btYes.transform);
            holder.btNo = Ui.Button("PopUp No", window, null);
            holder.txtNo = Ui.Label("PopUp No Label", holder.btNo.transform);
            holder.btOk = Ui.Button("PopUp OK", window, "OK");
            Ui.Grid(window);

            LoadingController loading = Ui.Add<LoadingController>("Loading", canvas.transform, false);
            loading.background = Ui.Picture("Loading Background", loading.transform);
            loading.tip = Ui.Label("Loading Tip", loading.transform);
            loading.loading = Ui.Label("Loading Text", loading.transform);
            loading.colors = new List<Color> { new Color(0.2f, 0.5f, 0.8f), new Color(0.2f, 0.7f, 0.5f), new Color(0.9f, 0.6f, 0.2f) };
            canvases.loading = loading;
        }

        /// <summary>
        /// Effect sources with a reference for every AudioEvent, and the scene's background music.
        /// </summary>
        static void BuildAudio(GameObject root, ScenesName scene)
        {
            AudioController audio = Ui.Child<AudioController>("Audio Controller", root);
            audio.audios = new List<AudioReference>();
            // One reference per AudioEvent value, each loading the clip named SFX_ plus the
            // value's name; mobile and PC share that clip, with a volume range of 0.8 to 1 and a
            // pitch range of 0.9 to 1.1.
            foreach (AudioEvent audioEvent in Enum.GetValues(typeof(AudioEvent)))
            {
                AudioClip clip = Art.Clip("SFX_" + audioEvent);
                audio.audios.Add(new AudioReference
                {
                    Name = audioEvent.ToString(),
                    Code = audioEvent,
                    ClipsMobile = new List<AudioClip> { clip },
                    ClipsPC = new List<AudioClip> { clip },
                    MinVol = 0.8f,
                    MaxVol = 1,
                    MinPitch = 0.9f,
                    MaxPitch = 1.1f
                });
            }
            audio.sources = new List<AudioSourceReference>();
            // Enough for every loop a mini-game keeps playing at once (a stroke's sound, each open crack).
            for (int i = 0; i < 32; i++)
            {
                audio.sources.Add(new AudioSourceReference { Source = Ui.Source("Effect Source " + i, audio.gameObject, null) });
            }

            BackgroundAudioController background = Ui.Child<BackgroundAudioController>("Background Audio", root);
            // The music clip is named MUS_ plus the scene name, and one clip serves both PC and
            // mobile.
            AudioClip music = Art.Clip("MUS_" + scene, 60);
            background.scene = scene;
            background.source = Ui.Source("Music Source", background.gameObject, music);
            // The list holds a single entry, for the scene being built.
            background.audios = new List<BackgroundAudio> { new BackgroundAudio { Scene = scene, ClipPC = music, ClipMobile = music } };
        }
    }
}
