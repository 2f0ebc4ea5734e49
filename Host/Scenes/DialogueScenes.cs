/*
 * Builds the intro and ending story scenes. Each is made of the managers from Managers.Build, two
 * canvases and a dialogue controller filled with fixed lines. Both builders go through Canvases,
 * which makes a scene canvas holding a background picture and a default canvas holding the
 * interface from DialogueView. Configure then gives the controller its lines and points it at
 * SCN_Menu for when they finish. Line gives every line the same layout: a lower-centre box, a left
 * portrait and no extra images.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// SCN_Introducao and SCN_Encerramento: the managers, a scene canvas with the background, the
    /// default canvas with the dialogue interface, and the scene's dialogue controller with a few
    /// plain placeholder lines.
    /// </summary>
    internal static class DialogueScenes
    {
        public static void BuildIntro()
        {
            // Managers.Build must come first, because Canvases looks for the CanvasController
            // under the object it returns.
            GameController game = Managers.Build(ScenesName.SCN_Introducao);
            Image background = Canvases(game);

            IntroducaoController intro = new GameObject("Introducao").AddComponent<IntroducaoController>();
            // The intro keeps the picture Canvases made, which starts on TEX_Introducao_Fundo_1,
            // and is handed a second sprite with index 2.
            intro.backgroundImage = background;
            intro.bgSprite = Art.Sprite("TEX_Introducao_Fundo_2");
            intro.indexToChange = 2;
            Configure(intro,
                Line(CharTalking.Narrador, "Esta é uma cidade cortada por um rio."),
                Line(CharTalking.Cavaleira1, "A água do rio está ficando suja."),
                Line(CharTalking.Narrador, "Sem cuidado, a poluição chega a cada casa."),
                Line(CharTalking.Cavaleira2, "Vamos ajudar a limpar a água!"));
        }

        public static void BuildEnding()
        {
            GameController game = Managers.Build(ScenesName.SCN_Encerramento);
            // The ending also gets a scene canvas showing TEX_Introducao_Fundo_1, since Canvases
            // always sets that sprite. Its controller is given no background fields.
            Canvases(game);

            EncerramentoController ending = new GameObject("Encerramento").AddComponent<EncerramentoController>();
            Configure(ending,
                Line(CharTalking.Narrador, "O rio está limpo outra vez."),
                Line(CharTalking.Liliana, "Obrigada por cuidar da água!"));
        }

        static void Configure(DialogueController dialogue, params DialogueData[] lines)
        {
            // Both controllers are set to load SCN_Menu on finish, and any earlier configs and
            // lines are replaced.
            dialogue.configs = new DialogueConfig { LoadOtherSceneOnFinish = true, SceneName = ScenesName.SCN_Menu };
            // The params array is copied into a new list, so later changes to the array don't
            // reach the controller.
            dialogue.dialogues = new List<DialogueData>(lines);
        }

        static DialogueData Line(CharTalking who, string message)
        {
            // Every line shares one layout: a 1400 by 300 box and a 300 by 300 portrait. Images is
            // an empty array rather than null.
            return new DialogueData
            {
                Message = message,
                CharTalking = who,
                BoxAnchor = BoxAnchor.LowerCenter,
                BoxSize = new Vector2(1400, 300),
                CharAnchor = CharAchor.Left,
                CharSize = new Vector2(300, 300),
                Images = new DialogueImageLocation[0]
            };
        }

        /// <summary>
        /// The scene canvas with the background image, and the default canvas with the dialogue.
        /// </summary>
        static Image Canvases(GameController game)
        {
            // Both canvases become children of the CanvasController's object, and only the scene
            // canvas's picture is returned.
            Transform canvases = game.GetComponentInChildren<CanvasController>().transform;
            Image background = Ui.Picture("Background", Ui.Canvas("Scene Canvas", canvases, CanvasType.sceneCanvas).transform, Art.Sprite("TEX_Introducao_Fundo_1"));
            DialogueView(Ui.Canvas("Default Canvas", canvases, CanvasType.defaultCanvas).transform);
            return background;
        }

        /// <summary>
        /// The dialogue interface: box, portrait, text, skip button, image holders and talking sound.
        /// </summary>
        public static DialogueInterface DialogueView(Transform canvas)
        {
            DialogueInterface view = Ui.Add<DialogueInterface>("Dialogue Interface", canvas);
            var refs = new DialogueGO();
            view.references = refs;

            // Every visible part hangs under the "Dialogue" node kept in refs.Parent. The box
            // picture parents the portrait and the text, while the skip button sits beside the
            // box.
            refs.Parent = Ui.Node("Dialogue", view.transform);
            Transform parent = refs.Parent.transform;
            refs.BoxHolder = (RectTransform)Ui.Picture("Dialogue Box", parent).transform;
            refs.CharImage = Ui.Picture("Portrait", refs.BoxHolder);
            refs.MessageText = Ui.Label("Dialogue Text", refs.BoxHolder);
            refs.SkipDialogueBtn = Ui.Button("Skip", parent, "Pular");

            // There are two parallel mask and image sets, VP and W, each a holder with one base
            // picture, all under the Masked node. The lists and arrays below start empty, not
            // null.
            refs.RectMasked = (RectTransform)Ui.Node("Masked", parent).transform;
            refs.RectMasksHolderVP = (RectTransform)Ui.Node("Masks VP", refs.RectMasked).transform;
            refs.RectMaskBaseVP = (RectTransform)Ui.Picture("Mask VP", refs.RectMasksHolderVP).transform;
            refs.RectImagesHolderVP = (RectTransform)Ui.Node("Images VP", refs.RectMasked).transform;
            refs.RectImageBaseVP = (RectTransform)Ui.Picture("Image VP", refs.RectImagesHolderVP).transform;
            refs.RectMasksHolderW = (RectTransform)Ui.Node("Masks W", refs.RectMasked).transform;
            refs.RectMaskBaseW = (RectTransform)Ui.Picture("Mask W", refs.RectMasksHolderW).transform;
            refs.RectImagesHolderW = (RectTransform)Ui.Node("Images W", refs.RectMasked).transform;
            refs.RectImageBaseW = (RectTransform)Ui.Picture("Image W", refs.RectImagesHolderW).transform;
            refs.ImagesReferences = new List<ImagesReferences>();
            refs.ImagesHolderSprites = new Sprite[0];
            refs.ImagesHolderMasks = new Texture[0];

            refs.Source = Ui.Source("Dialogue Audio", view.gameObject, null);
            refs.TalkingClips = new List<AudioClipTalking>();
            // Each CharTalking value gets one clip named SFX_Talking_ plus the enum name, for
            // example SFX_Talking_Narrador. The same clip serves PC and mobile, with pitch 0.9 to
            // 1.1 and volume 0.8 to 1.
            foreach (CharTalking who in Enum.GetValues(typeof(CharTalking)))
            {
                AudioClip clip = Art.Clip("SFX_Talking_" + who, 0.2f);
                refs.TalkingClips.Add(new AudioClipTalking { Char = who, ClipPC = clip, ClipMobile = clip, MinPitch = 0.9f, MaxPitch = 1.1f, MinVol = 0.8f, MaxVol = 1 });
            }
            // At 0.03 per letter, a 40-letter line spends 40 × 0.03 = 1.2 on letters before the
            // wait of 1.
            refs.WaitTimeAfterText = 1;
            refs.LetterWaitTime = 0.03f;
            return view;
        }
    }
}
