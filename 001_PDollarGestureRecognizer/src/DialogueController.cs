using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogueController : LocalMonoBehaviour
{
    private const float entryDelay = 0.75F;
    private const float fadeDelay = 0.2F;

    private static readonly Color defaultColor = new Color(0.39607844F, 0.39607844F, 0.39607844F, 0.75F);

    private const LeanTweenType entryTween = LeanTweenType.easeOutExpo;
    private const LeanTweenType fadeTween = LeanTweenType.linear;

    public RectTransform BoxHolder => DialogueInterface.references.BoxHolder;
    public Image CharImage => DialogueInterface.references.CharImage;
    public Text MessageText => DialogueInterface.references.MessageText;
    public Button SkipDialogueBtn => DialogueInterface.references.SkipDialogueBtn;

    public AudioSourcePlus Source => DialogueInterface.references.Source;
    /// <summary>
    /// Tablet builds use the mobile clip and other builds use the PC clip for the same character.
    /// </summary>
    public AudioClip TalkingClip => GameController.VersaoTablet ?
                                    DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).ClipMobile :
                                    DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).ClipPC;
    public float TalkingClipMinPitch => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MinPitch;
    public float TalkingClipMaxPitch => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MaxPitch;
    public float TalkingClipMinVol => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MinVol;
    public float TalkingClipMaxVol => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MaxVol;

    public float WaitTimeAfterText => DialogueInterface.references.WaitTimeAfterText;
    public float LetterWaitTime => DialogueInterface.references.LetterWaitTime;

    public RectTransform RectMasksHolderVP => DialogueInterface.references.RectMasksHolderVP;
    public RectTransform RectMaskBaseVP => DialogueInterface.references.RectMaskBaseVP;
    public RectTransform RectImagesHolderVP => DialogueInterface.references.RectImagesHolderVP;
    public RectTransform RectImageBaseVP => DialogueInterface.references.RectImageBaseVP;
    public RectTransform RectMasksHolderW => DialogueInterface.references.RectMasksHolderW;
    public RectTransform RectMaskBaseW => DialogueInterface.references.RectMaskBaseW;
    public RectTransform RectImagesHolderW => DialogueInterface.references.RectImagesHolderW;
    public RectTransform RectImageBaseW => DialogueInterface.references.RectImageBaseW;
    public RectTransform RectMasked => DialogueInterface.references.RectMasked;
    public Sprite[] ImagesHolderSprites => DialogueInterface.references.ImagesHolderSprites;
    public Texture[] ImagesHolderMasks => DialogueInterface.references.ImagesHolderMasks;
    public List<ImagesReferences> ImagesReferences => DialogueInterface.references.ImagesReferences;

    [Header("Debug")]
    public int initialDialogue;

    [Header("Configs")]
    public DialogueConfig configs;

    [Header("Talking configs")]
    public List<DialogueData> dialogues;

    public DialogueData Dialogue => dialogues[currentIndex];
    public string Message => Dialogue.Message;
    public CharTalking CharTalking => Dialogue.CharTalking;
    public BoxAnchor BoxAnchor => Dialogue.BoxAnchor;
    public Vector2 BoxSize => Dialogue.BoxSize;
    public CharAchor CharAnchor => Dialogue.CharAnchor;
    public Vector2 CharSize => Dialogue.CharSize;

    public DialogueImageLocation[] Images => Dialogue.Images;

    protected int currentIndex;
    private float startPointOut;

    private Sprite[] charSprites;

    private bool isPlaying;

    // What the current entry shows, so Exit can hide it when the routine is cut short.
    private List<RectTransform> shownImages = new List<RectTransform>();
    private List<GameObject> shownObjects = new List<GameObject>();

    private Coroutine routine;
    private Coroutine audioCoroutine;
    private Coroutine btnCoroutine;

    private RectTransform[] rectMasks;
    private RectTransform[] rectImages;

    private RectTransform[] rectMasksWorld;
    private RectTransform[] rectImagesWorld;

    public delegate void DialogueFinish();
    public DialogueFinish OnFinish;

    /// <summary>
    /// Input is only read while a dialogue runs. On tablets a tap shows the skip button, and on
    /// other builds Escape ends the dialogue.
    /// </summary>
    public virtual void Update()
    {
        if (!isPlaying) return;

        if (GameController.VersaoTablet)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).tapCount > 0)
                {
                    // A new tap restarts the 3-second visibility timer instead of letting an
                    // earlier timer hide the button early.
                    if (btnCoroutine != null)
                        StopCoroutine(btnCoroutine);
                    btnCoroutine = StartCoroutine(SkipDialogue());
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape)) Exit();
    }

    /// <summary>
    /// Sets up the start index, portraits and image pools, and hooks the skip button. It then
    /// starts the first dialogue entry.
    /// </summary>
    public virtual void Init()
    {
        SkipDialogueBtn.gameObject.SetActive(true);
        if (initialDialogue > 0 && initialDialogue < dialogues.Count)
            currentIndex = initialDialogue - 1;
        else
            currentIndex = -1;

        var retratos = Resources.LoadAll<Sprite>("ArtsContents/Personagens/Retratos/TEX_Retratos");
        var personagens = Resources.LoadAll<Sprite>("ArtsContents/Personagens/Retratos/TEX_Personagens");

        // Portraits are indexed by the CharTalking value. The order of sprites in each loaded
        // sheet decides which character gets which picture.
        charSprites = new Sprite[10];
        charSprites[(int)CharTalking.Cavaleira1] = retratos[0];
        charSprites[(int)CharTalking.Cavaleira2] = retratos[1];
        charSprites[(int)CharTalking.Liliana] = retratos[2];
        charSprites[(int)CharTalking.Pintamonstro] = retratos[3];
        charSprites[(int)CharTalking.Shimazu] = personagens[0];
        charSprites[(int)CharTalking.Rock] = personagens[1];
        charSprites[(int)CharTalking.Kazuko] = personagens[2];
        charSprites[(int)CharTalking.Bell] = personagens[3];
        charSprites[(int)CharTalking.Leild] = personagens[4];
        charSprites[(int)CharTalking.Narrador] = personagens[5];

        // The pools are sized to the largest image count of any entry, so every entry finds enough
        // slots. If no entry has images, the pools are empty.
        var maxLenImages = 0;
        for (var i = 0; i < dialogues.Count; i++)
            maxLenImages = Mathf.Max(maxLenImages, dialogues[i].Images.Length);
        
        rectMasks = new RectTransform[maxLenImages];
        rectImages = new RectTransform[maxLenImages];
        rectMasksWorld = new RectTransform[maxLenImages];
        rectImagesWorld = new RectTransform[maxLenImages];

        for (var i = 0; i < maxLenImages; i++)
        {
            // Slot 0 reuses the scene's base objects, and later slots are copies parented beside
            // them. The scale is reset because reparenting can change it.
            if (i > 0)
            {
                rectMasks[i] = Instantiate(RectMaskBaseVP);
                rectMasks[i].SetParent(RectMasksHolderVP);
                rectMasks[i].localScale = Vector3.one;

                rectMasksWorld[i] = Instantiate(RectMaskBaseW);
                rectMasksWorld[i].SetParent(RectMasksHolderW);
                rectMasksWorld[i].localScale = Vector3.one;

                rectImages[i] = Instantiate(RectImageBaseVP);
                rectImages[i].SetParent(RectImagesHolderVP);
                rectImages[i].localScale = Vector3.one;

                rectImagesWorld[i] = Instantiate(RectImageBaseW);
                rectImagesWorld[i].SetParent(RectImagesHolderW);
                rectImagesWorld[i].localScale = Vector3.one;
            }
            else
            {
                rectMasks[i] = RectMaskBaseVP;
                rectMasks[i].localScale = Vector3.one;
                rectImages[i] = RectImageBaseVP;
                rectImages[i].localScale = Vector3.one;

                rectMasksWorld[i] = RectMaskBaseW;
                rectMasksWorld[i].localScale = Vector3.one;
                rectImagesWorld[i] = RectImageBaseW;
                rectImagesWorld[i].localScale = Vector3.one;

            }

            rectMasks[i].name = "MaskObject_" + i;
            rectImages[i].name = "ImageObject_" + i;

            rectMasks[i].gameObject.SetActive(false);
            rectImages[i].gameObject.SetActive(false);

            rectMasksWorld[i].name = "MaskObjectWorld_" + i;
            rectImagesWorld[i].name = "ImageObjectWorld_" + i;

            rectMasksWorld[i].gameObject.SetActive(false);
            rectImagesWorld[i].gameObject.SetActive(false);
        }

        // The click event is created if it is missing, so AddListener has something to attach to.
        if (SkipDialogueBtn.onClick == null)
            SkipDialogueBtn.onClick = new Button.ButtonClickedEvent();

        SkipDialogueBtn.onClick.AddListener(() => SkipAll());

        isPlaying = true;
        MessageText.text = string.Empty;

        Source.useRandomPitch = true;
        Source.useRandomVolume = true;

        RectMasked.gameObject.SetActive(false);

        routine = StartCoroutine(Routine());
    }

    /// <summary>
    /// The isPlaying guard lets OnFinish fire only once per run. OnFinish is called without a
    /// check, so a handler must be assigned before the dialogue ends.
    /// </summary>
    public virtual void Exit()
    {
        if (!isPlaying) return;

        // This also stops the letter typing, the talking sound loop and the skip-button timer.
        StopAllCoroutines();
        foreach (var i in shownObjects)
            i.SetActive(false);
        foreach (var i in shownImages)
            i.gameObject.SetActive(false);
        Source.Stop();
        OnFinish();

        isPlaying = false;
    }

    /// <summary>
    /// Hides every pooled image and mask, then shows the next entry or finishes when none is left.
    /// </summary>
    public virtual void NextDialogue()
    {
        for (var i = 0; i < rectImages.Length; i++)
        {
            rectImages[i].gameObject.SetActive(false);
            rectMasks[i].gameObject.SetActive(false);

            rectImagesWorld[i].gameObject.SetActive(false);
            rectMasksWorld[i].gameObject.SetActive(false);
        }

        if ((currentIndex + 1) < dialogues.Count)
            routine = StartCoroutine(Routine());

        else Exit();
    }

    public virtual void OnStartDialogue()
    {
        
    }

    /// <summary>
    /// Skipping plays the cancel sound and ends the whole dialogue, not just the current line.
    /// </summary>
    public void SkipAll()
    {
        AudioManager.PlayOneShot(AudioEvent.Menu_Cancel);
        Exit();
    }

    /// <summary>
    /// Changes scene only when the configuration asks for it.
    /// </summary>
    public void LoadSceneConfigured()
    {
        if (configs.LoadOtherSceneOnFinish)
            GameManager.OpenScene(configs.SceneName);
    }

    public void Empty(){ }

    /// <summary>
    /// Shows one dialogue entry, then starts itself again for the next entry or calls Exit after
    /// the last one. Each run advances currentIndex first, so the value set by Init is the index
    /// before the first entry shown.
    /// </summary>
    public IEnumerator Routine()
    {
        if (dialogues.Count <= 0)
            yield break;

        // Init sets -1 so the first run shows entry 0. A debug start value n makes the first entry
        // shown n.
        currentIndex++;
        OnStartDialogue();

        CharImage.sprite = charSprites[(int)CharTalking];
        CharImage.rectTransform.sizeDelta = CharSize;
        

        var rectTransforms = shownImages = new List<RectTransform>();
        var gameObjects = shownObjects = new List<GameObject>();
        var rectImage = default(RectTransform);
        var rectMask = default(RectTransform);

        for (var i = 0; i < Images.Length; i++)
        {
            if (!Images[i].InWorldPosition)
            {
                rectImage = rectImages[i];
                rectMask = rectMasks[i];
            }
            else
            {
                rectImage = rectImagesWorld[i];
                rectMask = rectMasksWorld[i];
            }

            rectImage.gameObject.SetActive(true);
            rectMask.gameObject.SetActive(true);

            rectTransforms.Add(rectImage);
            rectTransforms.Add(rectMask);

            rectImage.GetComponent<Image>().sprite = ImagesHolderSprites[(int)Images[i].ImageType];

            // The mask material is copied for each use so that each mask can carry its own
            // texture. Assigning to the shared material would change every mask at once.
            var oldMtl = rectMask.GetComponent<Image>().material;
            var mtl = Instantiate(oldMtl);
            mtl.mainTexture = ImagesHolderMasks[(int)Images[i].ImageType];
            mtl.name = "(instance)MTL_Mask_" + i;
            rectMask.GetComponent<Image>().material = mtl;
            // The copy made for an earlier entry is destroyed; the shared material is kept.
            if (oldMtl.name.StartsWith("(instance)"))
                Destroy(oldMtl);
            rectImage.anchoredPosition = rectMask.anchoredPosition = Images[i].ImagePosition;
            // z = -1 keeps the hint image in front of its mask.
            rectImage.localPosition = new Vector3(rectImage.localPosition.x, rectImage.localPosition.y, -1);
            rectImage.sizeDelta = rectMask.sizeDelta = Images[i].ImageSize;

            // Anchors are only set for screen-space images. World-position images keep the anchors
            // of their base object.
            if (!Images[i].InWorldPosition)
            {
                switch (Images[i].ImageAnchor)
                {
                    case ImageAnchor.LowerLeft:
                        rectImage.anchorMax = rectImage.anchorMin = Vector2.zero;
                        rectMask.anchorMax = rectMask.anchorMin = Vector2.zero;
                        break;
                    case ImageAnchor.LowerCenter:
                        rectImage.anchorMax = rectImage.anchorMin = new Vector2(0.5F, 0);
                        rectMask.anchorMax = rectMask.anchorMin = new Vector2(0.5F, 0);
                        break;
                    case ImageAnchor.LowerRight:
                        rectImage.anchorMax = rectImage.anchorMin = new Vector2(1, 0);
                        rectMask.anchorMax = rectMask.anchorMin = new Vector2(1, 0);
                        break;
                    case ImageAnchor.UpperLeft:
                        rectImage.anchorMax = rectImage.anchorMin = new Vector2(0, 1);
                        rectMask.anchorMax = rectMask.anchorMin = new Vector2(0, 1);
                        break;
                    case ImageAnchor.UpperCenter:
                        rectImage.anchorMax = rectImage.anchorMin = new Vector2(0.5F, 1);
                        rectMask.anchorMax = rectMask.anchorMin = new Vector2(0.5F, 1);
                        break;
                    case ImageAnchor.UpperRight:
                        rectImage.anchorMax = rectImage.anchorMin = Vector2.one;
                        rectMask.anchorMax = rectMask.anchorMin = Vector2.one;
                        break;
                    case ImageAnchor.MiddleLeft:
                        rectImage.anchorMax = rectImage.anchorMin = new Vector2(0, 0.5F);
                        rectMask.anchorMax = rectMask.anchorMin = new Vector2(0, 0.5F);
                        break;
                    case ImageAnchor.MiddleCenter:
                        rectImage.anchorMax = rectImage.anchorMin = new Vector2(0.5F, 0.5F);
                        rectMask.anchorMax = rectMask.anchorMin = new Vector2(0.5F, 0.5F);
                        break;
                    case ImageAnchor.MiddleRight:
                        rectImage.anchorMax = rectImage.anchorMin = new Vector2(1, 0.5F);
                        rectMask.anchorMax = rectMask.anchorMin = new Vector2(1, 0.5F);
                        break;
                    default:
                        break;
                }
            }

            rectImage.localScale = Vector3.one;
            rectMask.localScale = Vector3.one;

            // The matching extra object, if one is set, is shown together with the images and
            // hidden again after the line.
            var imageObject = ImagesReferences.FirstOrDefault(x => x.ImageType == Images[i].ImageType).Sprite;
            if (imageObject)
                gameObjects.Add(imageObject);
        }
        foreach (var i in gameObjects)
            i.SetActive(true);

        // This is half the canvas height. The box pivot is put on its own edge, so the box sits
        // flush with the matching screen edge or corner.
        var startPointOut = CanvasManager.DefaultCanvas.RectTransform.sizeDelta.y * 0.5F;
        var halfWidth = CanvasManager.ReferenceResolution.x / 2F;

        switch (BoxAnchor)
        {
            case BoxAnchor.LowerLeft:
                BoxHolder.pivot = new Vector2(0, 0);
                BoxHolder.anchoredPosition = new Vector2(-halfWidth, -startPointOut);
                break;
            case BoxAnchor.LowerCenter:
                BoxHolder.pivot = new Vector2(0.5F, 0);
                BoxHolder.anchoredPosition = new Vector2(0, -startPointOut);
                break;
            case BoxAnchor.LowerRight:
                BoxHolder.pivot = new Vector2(1, 0);
                BoxHolder.anchoredPosition = new Vector2(halfWidth, -startPointOut);
                break;
            case BoxAnchor.UpperLeft:
                BoxHolder.pivot = new Vector2(0, 1);
                BoxHolder.anchoredPosition = new Vector2(-halfWidth, startPointOut);
                break;
            case BoxAnchor.UpperCenter:
                BoxHolder.pivot = new Vector2(0.5F, 1);
                BoxHolder.anchoredPosition = new Vector2(0, startPointOut);
                break;
            case BoxAnchor.UpperRight:
                BoxHolder.pivot = new Vector2(1, 1);
                BoxHolder.anchoredPosition = new Vector2(halfWidth, startPointOut);
                break;
            default:
                break;
        }

        var rectSkipDialogue = SkipDialogueBtn.GetComponent<RectTransform>();

        if (CharSize.magnitude > 0)
        {
            // The skip button goes to the top right for the lower anchors, otherwise to the
            // bottom right. With no portrait size it always goes to the bottom right.
            if (BoxAnchor < BoxAnchor.UpperLeft)
            {
                var screenPoint = Camera.main.ViewportToScreenPoint(new Vector3(0.90F, 0.90F, 0));
                rectSkipDialogue.position = new Vector2(screenPoint.x, screenPoint.y);
            }
            else
            {
                var screenPoint = Camera.main.ViewportToScreenPoint(new Vector3(0.90F, 0.1F, 0));
                rectSkipDialogue.position = new Vector2(screenPoint.x, screenPoint.y);
            }
        }
        else
        {
            var screenPoint = Camera.main.ViewportToScreenPoint(new Vector3(0.90F, 0.1F, 0));
            rectSkipDialogue.position = new Vector2(screenPoint.x, screenPoint.y);
        }

        BoxHolder.sizeDelta = BoxSize;
        // halfWidth is reused here as the horizontal offset from the box centre to the portrait's
        // edge position.
        halfWidth = (BoxHolder.sizeDelta.x - CharImage.rectTransform.sizeDelta.x) * 0.5F;
        var border = 50;
        // The text width is the box width minus the portrait width minus the borders. There are
        // three borders with a portrait and two without. For example, a 800 box with a 200
        // portrait gives 800 - 200 - 150 = 450. The text height leaves one border.
        MessageText.rectTransform.sizeDelta =
            new Vector2(BoxHolder.sizeDelta.x - CharImage.rectTransform.sizeDelta.x - (border) * (CharImage.rectTransform.sizeDelta.x > 0 ? 3 : 2),
                        BoxHolder.sizeDelta.y - border);

        switch (CharAnchor)
        {
            case CharAchor.Left:
                // The ±28 vertical nudge and the sign of the size difference depend on which half
                // of the anchor values the box uses. This aligns the portrait with the box's outer
                // edge.
                if (BoxAnchor < BoxAnchor.UpperLeft) CharImage.rectTransform.anchoredPosition = new Vector2(-halfWidth + (border), ((CharSize.y - BoxSize.y) * 0.5F) + 28);
                else CharImage.rectTransform.anchoredPosition = new Vector2(-halfWidth + (border), ((BoxSize.y - CharSize.y) * 0.5F) - 28);
                CharImage.rectTransform.localScale = new Vector3(1, 1, 1);
                // The text is shifted toward the side opposite the portrait, keeping one border to
                // the box edge.
                MessageText.rectTransform.anchoredPosition = new Vector2((BoxHolder.sizeDelta.x - MessageText.rectTransform.sizeDelta.x) * 0.5F - (border), 0);
                break;
            case CharAchor.Right:
                if (BoxAnchor < BoxAnchor.UpperLeft) CharImage.rectTransform.anchoredPosition = new Vector2(halfWidth - (border), ((CharSize.y - BoxSize.y) * 0.5F) + 28);
                else CharImage.rectTransform.anchoredPosition = new Vector2(halfWidth - (border), ((BoxSize.y - CharSize.y) * 0.5F) - 28);
                CharImage.rectTransform.localScale = new Vector3(-1, 1, 1);
                MessageText.rectTransform.anchoredPosition = new Vector2(-(BoxHolder.sizeDelta.x - MessageText.rectTransform.sizeDelta.x) * 0.5F + (border), 0);
                break;
            default:
                break;
        }

        // The portrait slides and fades in only on the first entry or when the speaker changes.
        // Consecutive lines by the same speaker keep the portrait where it is.
        if (currentIndex <= 0 || CharTalking != dialogues[currentIndex - 1].CharTalking)
        {
            var tPos = CharImage.rectTransform.anchoredPosition;
            // localScale.x is -1 for a right-anchored portrait, so the start offset points the
            // other way. The portrait always slides in from the side it faces away from.
            var x = tPos.x - (CharImage.rectTransform.localScale.x * ((border) + (CharImage.rectTransform.sizeDelta.x * this.startPointOut)));
            CharImage.rectTransform.anchoredPosition = new Vector2(x, tPos.y);

            var tColor = CharImage.color;
            tColor.a = 0;
            CharImage.color = tColor;

            LeanTween.move(CharImage.rectTransform, tPos, entryDelay).setEase(entryTween);
            LeanTween.alpha(CharImage.rectTransform, 1, fadeDelay).setEase(fadeTween);
        }

        // Every character needs an entry in TalkingClips. FirstOrDefault would otherwise return a
        // default entry for these clip and range reads.
        Source.clips[0] = TalkingClip;
        Source.minPitch = TalkingClipMinPitch;
        Source.maxPitch = TalkingClipMaxPitch;

        Source.minVol = TalkingClipMinVol;
        Source.maxVol = TalkingClipMaxVol;

        audioCoroutine = StartCoroutine(AudioCoroutine());

        MessageText.text = string.Empty;

        var msg = Message;

        for (var i = 0; i < msg.Length; i++)
        {
            var c = msg[i];

            MessageText.text += c;

            yield return new WaitForSeconds(LetterWaitTime);
        }

        // The talking sound stops when the last letter appears, not after the reading pause.
        StopCoroutine(audioCoroutine);

        var tArr = new char[] { ' ', '\r', '\n' };
        var qtd = MessageText.text.Split(tArr, System.StringSplitOptions.RemoveEmptyEntries).Length;

        // The line stays on screen for half a second per word. For example, "Hello there, brave
        // knight" has 4 words and waits 2 s. Whitespace and line breaks only separate words and
        // never count as words.
        yield return new WaitForSeconds((qtd) * 0.5F);

        foreach (var i in gameObjects)
            i.SetActive(false);

        foreach (var i in rectTransforms)
            i.gameObject.SetActive(false);

        // The last entry ends the dialogue. Any other entry chains straight into the next one.
        if (currentIndex >= dialogues.Count - 1)
            Exit();

        else routine = StartCoroutine(Routine());
    }

    public IEnumerator AudioCoroutine()
    {
        while (true)
        {
            Source.PlayOneShot();
            // A new one-shot starts every half clip length, so consecutive talking sounds overlap
            // while letters are typed.
            yield return new WaitForSeconds(Source.clips[0].length * 0.5F);
        }
    }

    /// <summary>
    /// Shows the skip button for 3 seconds and then hides it.
    /// </summary>
    public IEnumerator SkipDialogue()
    {
        SkipDialogueBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(3F);
        SkipDialogueBtn.gameObject.SetActive(false);
    }
}
