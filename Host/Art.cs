using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Blank placeholder art and sound under the names the game loads, and the prefabs it loads
    /// through Resources; registered once a process.
    /// </summary>
    internal static class Art
    {
        public const string MenuSheet = "ArtsContents/Misc/Textures/Menus/TEX_Menu_Spritesheet";

        static bool _registered;

        public static void Register()
        {
            if (_registered) return;
            _registered = true;

            Resources.Register(MenuSheet, Sprites("TEX_Menu_Icone_Estrela_1", "TEX_Menu_Icone_Estrela_2",
                "TEX_Menu_Icone_MaoDir_1", "TEX_Menu_Icone_MaoEsq_1"));
            Resources.Register("ArtsContents/Personagens/Retratos/TEX_Retratos", Sprites("TEX_Retratos_0", "TEX_Retratos_1",
                "TEX_Retratos_2", "TEX_Retratos_3"));
            Resources.Register("ArtsContents/Personagens/Retratos/TEX_Personagens", Sprites("TEX_Personagens_0",
                "TEX_Personagens_1", "TEX_Personagens_2", "TEX_Personagens_3", "TEX_Personagens_4", "TEX_Personagens_5"));

            Resources.RegisterPrefab("ArtsContents/Audio/PRF_AudioSourceHolder", () =>
            {
                var holder = new GameObject("PRF_AudioSourceHolder");
                AudioSourcesHolder sources = holder.AddComponent<AudioSourcesHolder>();
                sources.asMouseOver = Source("asMouseOver", holder);
                sources.asMouseClick = Source("asMouseClick", holder);
                sources.asVoltar = Source("asVoltar", holder);
                return holder;
            });

            // The Kinect cursor: a mouse canvas scaled from 1920x1080, and the hand with its fill on a
            // zero-size root, so the cursor's anchored position is its place on the canvas.
            Resources.RegisterPrefab("ArtsContents/Misc/Prefab/Canvas/CanvasMouse", () =>
            {
                CanvasHolder canvas = Ui.Canvas("CanvasMouse", null, CanvasType.mouseCanvas);
                canvas.CanvasScaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
                canvas.CanvasScaler.referenceResolution = new Vector2(1920, 1080);
                return canvas.gameObject;
            });
            Resources.RegisterPrefab("ArtsContents/Misc/Prefab/Canvas/PRF_MouseHolder", () =>
            {
                KinectMouseHolder mouse = Ui.Add<KinectMouseHolder>("PRF_MouseHolder", null);
                ((RectTransform)mouse.transform).sizeDelta = Vector2.zero;
                mouse.holder = (RectTransform)Ui.Node("Mouse", mouse.transform).transform;
                mouse.imgHand = Ui.Picture("Mouse Hand", mouse.holder);
                mouse.imgToFill = Ui.Picture("Mouse Fill", mouse.holder);
                mouse.imgToFill.fillAmount = 0;
                return mouse.gameObject;
            });
        }

        static AudioSource Source(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = Clip("SFX_" + name);
            source.playOnAwake = false;
            return source;
        }

        public static Sprite[] Sprites(params string[] names)
        {
            var sprites = new List<Sprite>();
            foreach (string name in names) sprites.Add(Sprite(name));
            return sprites.ToArray();
        }

        /// <summary>
        /// A blank 4x4 sprite with the given name.
        /// </summary>
        public static Sprite Sprite(string name)
        {
            Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// A silent clip of the given length in seconds.
        /// </summary>
        public static AudioClip Clip(string name, float length = 0.4f)
        {
            return AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
        }
    }
}
