using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class TutorialController : LocalMonoBehaviour
{
  #region Public Variables
  public delegate void TutorialFinish();

  [Header("Configs")]
  public TutorialConfig configs;

  [Header("Talking configs")]
  public List<TutorialData> tutoriaisKinect;
  public List<TutorialData> tutoriaisTablet;

  internal List<TutorialEvent> events;

  #endregion

  #region Private Variables
  /// <summary>
  /// Templates atuais
  /// </summary>
  private int currentIndex;

  /// <summary>
  /// Sprites dos personagens
  /// </summary>
  private Sprite[] charSprites;

  private Coroutine routine;
  private Coroutine audioCoroutine;
  private Coroutine btnCoroutine;

  // What the current step shows, so Exit and ExitAntecipated can hide it when the routine is cut
  // short.
  private List<RectTransform> shownImages = new List<RectTransform>();
  private List<GameObject> shownObjects = new List<GameObject>();

  private float entryDelay = 0.75f;
  private float fadeDelay = 0.2f;
  private float startPointOut;
  private Color defaultColor = new Color(101f / 255f, 101f / 255f, 101f / 255f, 0.75f);

  private LeanTweenType entryTween = LeanTweenType.easeOutExpo;
  private LeanTweenType fadeTween = LeanTweenType.linear;

  private RectTransform[] rectMasks;
  private RectTransform[] rectImages;

  private RectTransform[] rectMasksWorld;
  private RectTransform[] rectImagesWorld;

  private bool isPlaying = false;
  #endregion

  #region Events
  public TutorialFinish OnFinish;
  #endregion

  #region Propertys
  public List<TutorialData> Tutoriais => GameController.VersaoTablet ? tutoriaisTablet : tutoriaisKinect;

  /// <summary>
  /// Referencia ao pai das caixas de texto
  /// </summary>
  public RectTransform BoxHolder => DialogueInterface.references.BoxHolder;

  /// <summary>
  /// Referencia a imagem do personagen
  /// </summary>
  public Image CharImage => DialogueInterface.references.CharImage;

  /// <summary>
  /// Referencia ao texto do dialogo
  /// </summary>
  public Text MessageText => DialogueInterface.references.MessageText;

  /// <summary>
  /// Referencia ao botão de proximo dialogo 
  /// </summary>
  public Button SkipDialogueBtn => DialogueInterface.references.SkipDialogueBtn;

  /// <summary>
  /// Audio referente ao personagem atual
  /// </summary>
  public AudioClip TalkingClip => GameController.VersaoTablet ?
    DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).ClipMobile :
    DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).ClipPC;

  /// <summary>
  /// Menor Pitch do clip
  /// </summary>
  public float TalkingClipMinPitch => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MinPitch;

  /// <summary>
  /// Maior Pitch do clip
  /// </summary>
  public float TalkingClipMaxPitch => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MaxPitch;

  /// <summary>
  /// Volume Minimo do clip
  /// </summary>
  public float TalkingClipMinVol => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MinVol;

  /// <summary>
  /// Volume Máximo do clip
  /// </summary>
  public float TalkingClipMaxVol => DialogueInterface.references.TalkingClips.FirstOrDefault(x => x.Char == CharTalking).MaxVol;

  /// <summary>
  /// Source do dialogo
  /// </summary>
  public AudioSourcePlus Source => DialogueInterface.references.Source;

  /// <summary>
  /// Tempo de espera após o fim da exibição da mensagem
  /// </summary>
  public float WaitTimeAfterText => DialogueInterface.references.WaitTimeAfterText;

  /// <summary>
  /// Tempo de espera entre as letras
  /// </summary>
  public float LetterWaitTime => DialogueInterface.references.LetterWaitTime;

  /// <summary>
  /// Pai das Máscaras na versão mobile
  /// </summary>
  public RectTransform RectMasksHolderVP => DialogueInterface.references.RectMasksHolderVP;

  /// <summary>
  /// Máscara BASE na versão mobile
  /// </summary>
  public RectTransform RectMaskBaseVP => DialogueInterface.references.RectMaskBaseVP;

  /// <summary>
  /// Pai das imagens na versão mobile
  /// </summary>
  public RectTransform RectImagesHolderVP => DialogueInterface.references.RectImagesHolderVP;

  /// <summary>
  /// Imagem BASE na versão mobile
  /// </summary>
  public RectTransform RectImageBaseVP => DialogueInterface.references.RectImageBaseVP;
  
  
  /// <summary>
  /// Pai das Máscaras na versão mobile
  /// </summary>
  public RectTransform RectMasksHolderW => DialogueInterface.references.RectMasksHolderW;

  /// <summary>
  /// Máscara BASE na versão mobile
  /// </summary>
  public RectTransform RectMaskBaseW => DialogueInterface.references.RectMaskBaseW;

  /// <summary>
  /// Pai das imagens na versão mobile
  /// </summary>
  public RectTransform RectImagesHolderW => DialogueInterface.references.RectImagesHolderW;

  /// <summary>
  /// Imagem BASE na versão mobile
  /// </summary>
  public RectTransform RectImageBaseW => DialogueInterface.references.RectImageBaseW;

  /// <summary>
  /// GameObject que contrem as mascarar e imagens
  /// </summary>
  public RectTransform RectMasked => DialogueInterface.references.RectMasked;

  /// <summary>
  /// Sprites do interface de imagens
  /// </summary>
  public Sprite[] ImagesHolderSprites => DialogueInterface.references.ImagesHolderSprites;

  /// <summary>
  /// Masks do interface de imagens
  /// </summary>
  public Texture[] ImagesHolderMasks => DialogueInterface.references.ImagesHolderMasks;

  /// <summary>
  /// Lista de objecto que serão exibidos com transição de top para botton
  /// </summary>
  public List<ImagesReferences> ImagesReferences => DialogueInterface.references.ImagesReferences;

  /// <summary>
  /// Dialogo Atual
  /// </summary>
  public TutorialData Dialogue => Tutoriais[currentIndex];
  /// <summary>
  /// Mensagem do dialogo atual
  /// </summary>
  public string Message => Dialogue.Message;
  /// <summary>
  /// Personagem que esta falando
  /// </summary>
  public CharTalking CharTalking => Dialogue.CharTalking;
  /// <summary>
  /// Posição da caixa de fala
  /// </summary>
  public BoxAnchor BoxAnchor => Dialogue.BoxAnchor;
  /// <summary>
  /// Tamanho da caixa de diagolo
  /// </summary>
  public Vector2 BoxSize => Dialogue.BoxSize;
  /// <summary>
  /// Posição do personagem
  /// </summary>
  public CharAchor CharAnchor => Dialogue.CharAnchor;
  /// <summary>
  /// Posição do personagem
  /// </summary>
  public Vector2 CharSize => Dialogue.CharSize;
  /// <summary>
  /// Lista de imagens para o dialogo atual
  /// </summary>
  public DialogueImageLocation[] Images => Dialogue.Images;
  #endregion

  public virtual void Update()
  {
    // Input is read only between Init and Exit. On tablet, a tap only shows the skip button for a
    // while; on other builds Escape skips the tutorial at once, as the skip button does.
    if (isPlaying)
    {
      if (GameController.VersaoTablet)
      {
        if (Input.touchCount > 0)
        {
          if (Input.GetTouch(0).tapCount > 0)
          {
            // Restarts the 3-second timer on every tap so the button stays visible while taps
            // continue.
            if (btnCoroutine != null)
              StopCoroutine(btnCoroutine);

            btnCoroutine = StartCoroutine(SkipDialogue());
          }
        }
      }
      else
      {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
          ExitAntecipated();
        }
      }
    }
  }

  /// <summary>
  /// Inicia o script 
  /// </summary>
  public virtual void Init()
  {
    ///Reseta o index de dialogos 
    currentIndex = -1;

    ///Ativa o botão de proximo dialogo
    SkipDialogueBtn.gameObject.SetActive(true);

    ///Carrega os Sprites dos personagens
    Sprite[] retratos = Resources.LoadAll<Sprite>("ArtsContents/Personagens/Retratos/TEX_Retratos");
    Sprite[] personagens = Resources.LoadAll<Sprite>("ArtsContents/Personagens/Retratos/TEX_Personagens");

    ///Atribui-os a um array
    charSprites = new Sprite[10];
    // Each slot is indexed by the CharTalking value, so the enum values must stay below the array
    // length of 10. The sheet order of TEX_Retratos and TEX_Personagens must match these indices,
    // and a sheet with fewer sprites throws here.
    charSprites[(int)CharTalking.Cavaleira1]      = retratos[0];
    charSprites[(int)CharTalking.Cavaleira2]      = retratos[1];
    charSprites[(int)CharTalking.Liliana]         = retratos[2];
    charSprites[(int)CharTalking.Pintamonstro]    = retratos[3];
    charSprites[(int)CharTalking.Shimazu]         = personagens[0];
    charSprites[(int)CharTalking.Rock]            = personagens[1];
    charSprites[(int)CharTalking.Kazuko]          = personagens[2];
    charSprites[(int)CharTalking.Bell]            = personagens[3];
    charSprites[(int)CharTalking.Leild]           = personagens[4];
    charSprites[(int)CharTalking.Narrador]        = personagens[5];

    int maxLenImages = 0;

    for (int i = 0; i < Tutoriais.Count; i++)
    {
      // Pools are sized for the step with the most images, so index i in Routine always has an
      // object. A null Images array in any step would throw here.
      maxLenImages = Mathf.Max(maxLenImages, Tutoriais[i].Images.Length);
    }

    rectMasks       = new RectTransform[maxLenImages];
    rectImages      = new RectTransform[maxLenImages];
    rectMasksWorld  = new RectTransform[maxLenImages];
    rectImagesWorld = new RectTransform[maxLenImages];

    for (int i = 0; i < maxLenImages; i++)
    {
      // Slot 0 reuses the base objects placed in the scene. Further slots are clones under the
      // same holders, with scale reset because reparenting can change it.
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

    ///Evento de skip para o botão
    if (SkipDialogueBtn.onClick == null)
      SkipDialogueBtn.onClick = new Button.ButtonClickedEvent();

    // The button's click ends the tutorial through ExitAntecipated rather than advancing. Each
    // call to Init adds another listener.
    SkipDialogueBtn.onClick.AddListener(() =>
    {
      ExitAntecipated();
    });

    isPlaying = true;

    /// Deixa o texto do dialogo vazio
    MessageText.text = string.Empty;

    /// Habilit randon de pitch  e volume
    Source.useRandomPitch = true;
    Source.useRandomVolume = true;

    ///Lista de eventos programados para o dialogoas
    events = new List<TutorialEvent>();

    // Hidden until a step actually places an image; Routine turns it on only inside the image
    // loop.
    RectMasked.gameObject.SetActive(false);

    ///Inicia a rotina de falas
    routine = StartCoroutine(Routine());
  }
  /// <summary>
  /// Fecha a cena
  /// </summary>
  public virtual void Exit()
  {
    Source.Stop();
    StopAllCoroutines();
    HideShown();
    // OnFinish is called without a null check, so a listener must be attached before Exit runs.
    OnFinish();
    isPlaying = false;
  }

  /// <summary>
  /// Hides what the current step shows, which its stopped routine no longer hides.
  /// </summary>
  void HideShown()
  {
    foreach (var imgRef in shownObjects)
      imgRef.SetActive(false);
    foreach (var rectTransform in shownImages)
      rectTransform.gameObject.SetActive(false);
  }

  /// <summary>
  /// Para o tutorial temporariamente
  /// </summary>
  public virtual void ExitAntecipated()
  {
    // The skip button keeps this listener after the tutorial ends; only a running tutorial is skipped.
    if (!isPlaying) return;
    Dictionary<int, TutorialEvent> eventsToLoad = new Dictionary<int, TutorialEvent>();

    int stepIndex = 0;
    foreach (var template in Tutoriais)
    {
      // Collects, per step, the event types that also have a registered TutorialEvent. A step
      // listing two of them keeps the first.
      var registeredTypes = template.Events.Where(x => events.Select(z => z.Type).Contains(x)).ToList();
      if (registeredTypes != null)
      {
        foreach (var ev in registeredTypes)
        {
          // The key is the step index, so the later search can find events belonging to steps not
          // yet reached.
          if (!eventsToLoad.ContainsKey(stepIndex))
            eventsToLoad.Add(stepIndex, events.FirstOrDefault(x => x.Type == ev));
        }
      }

      stepIndex++;
    }

    // Picks the first registered event at or after the current step and lets it run OnSkip before
    // the tutorial closes. FirstOrDefault on a dictionary yields a default pair with a null Value
    // when none matches, which the null check handles.
    var loadEvent = eventsToLoad.FirstOrDefault(x => x.Key >= currentIndex);
    if (loadEvent.Value != null)
    {
      loadEvent.Value.OnSkip();
    }

    Source.Stop();
    StopAllCoroutines();
    HideShown();
    OnFinish();
    isPlaying = false;
  }

  /// <summary>
  /// Passa para o proximo dialogo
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

    // Each step's routine starts the next one on its own. Calling this while a routine is running
    // starts a second chain in parallel.
    if (currentIndex + 1 < Tutoriais.Count)
    {
      ///Inicia um novo dialogo
      routine = StartCoroutine(Routine());
    }
    else
    {
      Exit();
    }
  }

  /// <summary>
  /// Pula todos os dialogos
  /// </summary>
  public void SkipAll()
  {
    Exit();
  }

  /// <summary>
  /// Carrega a cena solicitada
  /// </summary>
  public void LoadSceneConfigured()
  {
    if (configs.LoadOtherSceneOnFinish)
      GameManager.OpenScene(configs.SceneName);
  }

  /// <summary>
  /// Termina o evento solicitado
  /// </summary>
  /// <param name="type"></param>
  public void EventFineshed(TutorialEventsType type)
  {
    TutorialEvent @event = events.FirstOrDefault(x => x.Type == type);

    if (@event != null)
    {
      @event.IsFineshed = true;
    }
  }
  
  /// <summary>
  /// Rotina do tutorial
  /// </summary>
  /// <returns></returns>
  public IEnumerator Routine()
  {
    /// Caso a lista de dialogos esteja vazia finaliza a execução
    if (Tutoriais.Count <= 0)
    {
      // With no steps, currentIndex stays -1 and Exit is never called, so OnFinish never fires.
      yield break;
    }

    /// Incrementa a contager de dialogos
    currentIndex++;

    /// Carrega a imagem do personagem
    CharImage.sprite = charSprites[(int)CharTalking];

    ///Cria a imagem exibida no dialogo
    CharImage.rectTransform.sizeDelta = CharSize;

    RectMasked.gameObject.SetActive(false);

    List<RectTransform> rectTransforms = shownImages = new List<RectTransform>();

    List<GameObject> gameObjects = shownObjects = new List<GameObject>();

    for (var i = 0; i < Images.Length; i++)
    {
      RectTransform rectImage, rectMask;

      // Screen-space steps use the VP pool and world-space steps the W pool, both indexed by i, so
      // the same slot can be used from either pool.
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

      rectImage.GetComponent<Image>().sprite = ImagesHolderSprites[(int)Images[i].ImageMaskType];

      // Each image gets its own material copy so setting a mask texture does not change the shared
      // material used by other slots. A new copy is made every step.
      var oldMtl = rectMask.GetComponent<Image>().material;
      var mtlDuplicate = Instantiate(oldMtl);
      mtlDuplicate.mainTexture = ImagesHolderMasks[(int)Images[i].ImageMaskType];
      mtlDuplicate.name = "(instance)MTL_Mask_" + i;

      rectMask.GetComponent<Image>().material = mtlDuplicate;
      // The copy made for an earlier step is destroyed; the shared material is kept.
      if (oldMtl.name.StartsWith("(instance)"))
        Destroy(oldMtl);
      rectMask.anchoredPosition = rectImage.anchoredPosition = Images[i].ImagePosition;
      // Moves the image to z = -1, in front of its mask.
      rectImage.localPosition = new Vector3(rectImage.localPosition.x, rectImage.localPosition.y, -1);
      rectMask.sizeDelta = rectImage.sizeDelta = Images[i].ImageSize;

      if (!Images[i].InWorldPosition)
      {
        switch (Images[i].ImageAnchor)
        {
          case ImageAnchor.LowerLeft:
            rectImage.anchorMin = rectImage.anchorMax = Vector2.zero;
            rectMask.anchorMin = rectMask.anchorMax = Vector2.zero;
            break;
          case ImageAnchor.LowerCenter:
            rectImage.anchorMin = rectImage.anchorMax = new Vector2(0.5f, 0.0f);
            rectMask.anchorMin = rectMask.anchorMax = new Vector2(0.5f, 0.0f);
            break;
          case ImageAnchor.LowerRight:
            rectImage.anchorMin = rectImage.anchorMax = new Vector2(1f, 0.0f);
            rectMask.anchorMin = rectMask.anchorMax = new Vector2(1f, 0.0f);
            break;
          case ImageAnchor.UpperLeft:
            rectImage.anchorMin = rectImage.anchorMax = new Vector2(0.0f, 1f);
            rectMask.anchorMin = rectMask.anchorMax = new Vector2(0.0f, 1f);
            break;
          case ImageAnchor.UpperCenter:
            rectImage.anchorMin = rectImage.anchorMax = new Vector2(0.5f, 1f);
            rectMask.anchorMin = rectMask.anchorMax = new Vector2(0.5f, 1f);
            break;
          case ImageAnchor.UpperRight:
            rectImage.anchorMin = rectImage.anchorMax = Vector2.one;
            rectMask.anchorMin = rectMask.anchorMax = Vector2.one;
            break;
          case ImageAnchor.MiddleLeft:
            rectImage.anchorMin = rectImage.anchorMax = new Vector2(0.0f, 0.5f);
            rectMask.anchorMin = rectMask.anchorMax = new Vector2(0.0f, 0.5f);
            break;
          case ImageAnchor.MiddleCenter:
            rectImage.anchorMin = rectImage.anchorMax = new Vector2(0.5f, 0.5f);
            rectMask.anchorMin = rectMask.anchorMax = new Vector2(0.5f, 0.5f);
            break;
          case ImageAnchor.MiddleRight:
            rectImage.anchorMin = rectImage.anchorMax = new Vector2(1f, 0.5f);
            rectMask.anchorMin = rectMask.anchorMax = new Vector2(1f, 0.5f);
            break;
          default:
            break;
        }
      }

      rectImage.localScale = Vector3.one;
      rectMask.localScale = Vector3.one;

      var imgRef = ImagesReferences.FirstOrDefault(x => x.ImageType == Images[i].ImageType);
      if (imgRef != null)
      {
        gameObjects.Add(imgRef.Sprite);
      }

      RectMasked.gameObject.SetActive(true);
    }

    foreach (var imgRef in gameObjects)
    {
      imgRef.SetActive(true);
    }

    // Half the canvas height and half the reference width are the distances from the centre to the
    // screen edges. The pivot then keeps the box fully on screen at that edge.
    float offset = CanvasManager.DefaultCanvas.RectTransform.sizeDelta.y * 0.5f;
    float rectOffset = CanvasManager.ReferenceResolution.x / 2;

    switch (BoxAnchor)
    {
      /// Caixa de texto na esquerda inferior da tela
      case BoxAnchor.LowerLeft:
        BoxHolder.pivot = new Vector2(0f, 0f);
        BoxHolder.anchoredPosition = new Vector2(-rectOffset, -offset);
        break;

      /// Caixa de texto no centro inferior da tela
      case BoxAnchor.LowerCenter:
        BoxHolder.pivot = new Vector2(0.5f, 0f);
        BoxHolder.anchoredPosition = new Vector2(0f, -offset);
        break;

      /// Caixa de texto na direita inferior da tela
      case BoxAnchor.LowerRight:
        BoxHolder.pivot = new Vector2(1f, 0f);
        BoxHolder.anchoredPosition = new Vector2(rectOffset, -offset);
        break;

      /// Caixa de texto na esquerda superior da tela
      case BoxAnchor.UpperLeft:
        BoxHolder.pivot = new Vector2(0f, 1f);
        BoxHolder.anchoredPosition = new Vector2(-rectOffset, offset);
        break;

      /// Caixa de texto no centro superior da tela
      case BoxAnchor.UpperCenter:
        BoxHolder.pivot = new Vector2(0.5f, 1f);
        BoxHolder.anchoredPosition = new Vector2(0f, offset);
        break;

      ///Caixa de texto no direita superior da tela
      case BoxAnchor.UpperRight:
        BoxHolder.pivot = new Vector2(1f, 1f);
        BoxHolder.anchoredPosition = new Vector2(rectOffset, offset);
        break;
      
      default:
        break;
    }

    RectTransform skipBtnRect = SkipDialogueBtn.GetComponent<RectTransform>();

    if (CharSize.magnitude > 0)
    {
      // The values before UpperLeft are taken as the lower box positions. That holds only while BoxAnchor
      // keeps its LowerLeft, LowerCenter, LowerRight, UpperLeft... order; reordering the enum
      // changes which corner gets the skip button and which way the portrait is offset.
      if (BoxAnchor < BoxAnchor.UpperLeft)
      {
        // When a portrait is shown with a lower box, the skip button goes to the top-right (90% of
        // the viewport in x and y) so it stays clear of the box.
        Vector3 screenPoint = Camera.main.ViewportToScreenPoint(new Vector3(0.9f, 0.9f, 0));
        skipBtnRect.position = new Vector2(screenPoint.x, screenPoint.y);
      }
      else
      {
        Vector3 screenPoint = Camera.main.ViewportToScreenPoint(new Vector3(0.9f, 0.1f, 0));
        skipBtnRect.position = new Vector2(screenPoint.x, screenPoint.y);
      }
    }
    else {
      Vector3 screenPoint = Camera.main.ViewportToScreenPoint(new Vector3(0.9f, 0.1f, 0));
      skipBtnRect.position = new Vector2(screenPoint.x, screenPoint.y);
    }

    BoxHolder.sizeDelta = BoxSize;

    // Half the free width beside the portrait. It is used to push the portrait to the left or
    // right edge of the box from the box centre.
    rectOffset = (BoxHolder.sizeDelta.x - CharImage.rectTransform.sizeDelta.x) * 0.5f;

    int textOffset = 50;
    // Text width is the box width minus the portrait width minus margins: three margins with a
    // portrait, two without. Example: box 1200 wide with a 300-wide portrait gives 1200 - 300 -
    // 150 = 750; height is box height minus 50.
    MessageText.rectTransform.sizeDelta = new Vector2(BoxHolder.sizeDelta.x - CharImage.rectTransform.sizeDelta.x - textOffset * (CharImage.rectTransform.sizeDelta.x > 0 ? 3 : 2), BoxHolder.sizeDelta.y - textOffset);

    switch (CharAnchor)
    {
      case CharAchor.Left:
        if (BoxAnchor < BoxAnchor.UpperLeft)
        {
          // Lower box: the portrait is raised by half the height difference plus 28, so it rises
          // out of the top of the box.
          CharImage.rectTransform.anchoredPosition = new Vector2(-rectOffset + textOffset, (CharSize.y - BoxSize.y) * 0.5f + 28);
        }
        else
        {
          CharImage.rectTransform.anchoredPosition = new Vector2(-rectOffset + textOffset, (BoxSize.y - CharSize.y) * 0.5f - 28);
        }

        CharImage.rectTransform.localScale = new Vector3(1, 1, 1);

        MessageText.rectTransform.anchoredPosition = new Vector2((BoxHolder.sizeDelta.x - MessageText.rectTransform.sizeDelta.x) * 0.5f - textOffset, 0);
        break;
      case CharAchor.Right:

        if (BoxAnchor < BoxAnchor.UpperLeft)
        {
          CharImage.rectTransform.anchoredPosition = new Vector2(rectOffset - textOffset, (CharSize.y - BoxSize.y) * 0.5f + 28);
        }
        else
        {
          CharImage.rectTransform.anchoredPosition = new Vector2(rectOffset - textOffset, (BoxSize.y - CharSize.y) * 0.5f - 28);
        }

        // A negative x scale mirrors the portrait so it faces inward on the right. The entry
        // offset depends on this sign.
        CharImage.rectTransform.localScale = new Vector3(-1, 1, 1);

        MessageText.rectTransform.anchoredPosition = new Vector2(-(BoxHolder.sizeDelta.x - MessageText.rectTransform.sizeDelta.x) * 0.5f + textOffset, 0);
        break;
      default:
        break;
    }

    // The entry slide and fade run only on the first step or when the speaker changes from the
    // previous step, so a character talking across consecutive steps stays in place. The first
    // test must stay ahead of the array access: with currentIndex 0, Tutoriais[currentIndex - 1]
    // would read index -1.
    if (currentIndex <= 0 || CharTalking != Tutoriais[currentIndex - 1].CharTalking)
    {
      ///Atualiza a posição da imagem do char
      Vector2 pos = CharImage.rectTransform.anchoredPosition;
      // Pushes the portrait outward before tweening it back to pos. localScale.x is -1 for a
      // right-anchored character, so the sign flips and it always starts off the outer edge. With
      // startPointOut never assigned it stays 0 here, so the shift is just textOffset (50 units).
      float fixedPos = pos.x - CharImage.rectTransform.localScale.x * (textOffset + CharImage.rectTransform.sizeDelta.x * startPointOut);
      CharImage.rectTransform.anchoredPosition = new Vector2(fixedPos, pos.y);

      ///Seta a transparencia para 100%
      var color = CharImage.color;
      color.a = 0f;
      CharImage.color = color;

      ///Cria uma animação de retorno
      LeanTween.move(CharImage.rectTransform, pos, entryDelay).setEase(entryTween);
      LeanTween.alpha(CharImage.rectTransform, 1f, fadeDelay).setEase(fadeTween);
    }

    ///Usa o clip correto
    Source.clips[0] = TalkingClip;

    ///Configura o random de pitch e volume do source
    Source.minPitch = TalkingClipMinPitch;
    Source.maxPitch = TalkingClipMaxPitch;
    Source.minVol = TalkingClipMinVol;
    Source.maxVol = TalkingClipMaxVol;

    ///Inicia a corotina de som da fala
    audioCoroutine = StartCoroutine(AudioCoroutine());

    ///Reseta o texto do dialogo
    MessageText.text = string.Empty;

    if (Dialogue.Events.Count() > 0)
    {
      foreach (var eventType in Dialogue.Events)
      {
        var evnt = events.FirstOrDefault(x => x.Type == eventType);
        if (evnt != null)
        {
          evnt.LoadEvent();
        }
      }
    }

    var message = Message;
    ///Exibe letra por letra
    for(var i = 0; i < message.Length; i++)
    {
      char @char = message[i];

      MessageText.text += @char;
      // Typing time scales with length: 40 characters at 0.05 s each take 2 s.
      yield return new WaitForSeconds(LetterWaitTime);
    }

    // Stops the talking sound once the text has finished typing, before waiting on events or the
    // pause, so sound plays only while letters appear.
    StopCoroutine(audioCoroutine);

    if (Dialogue.Events.Count() > 0)
    {
      foreach (var eventType in Dialogue.Events)
      {
        TutorialEvent eventInfo = events.FirstOrDefault(x => x.Type == eventType);
        if (eventInfo != null)
        {
          eventInfo.EventMethod();
          // Blocks the step until EventFineshed is called with this type. If it never is, the
          // routine waits forever and only Exit or ExitAntecipated can end it.
          yield return new WaitWhile(() => !eventInfo.IsFineshed);
        }

      }
    }
    else
    {
      yield return new WaitForSeconds(WaitTimeAfterText);
    }

    foreach (var imgRef in gameObjects)
    {
      imgRef.SetActive(false);
    }

    foreach(var rectTransform in rectTransforms)
    {
      rectTransform.gameObject.SetActive(false);
    }

    if (currentIndex < Tutoriais.Count - 1)
    {
      routine = StartCoroutine(Routine());
    }
    else
    {
      Exit();
    }

  }

  /// <summary>
  /// Rotina que controla o som enquanto o personagem esta falando o dialogo
  /// </summary>
  /// <returns></returns>
  public IEnumerator AudioCoroutine()
  {
    while (true)
    {
      /// Toca o audio
      Source.PlayOneShot();
      /// Aguarda o tempo de duração do audio
      yield return new WaitForSeconds(Source.clips[0].length);
    }
  }

  /// <summary>
  /// Rotina que exibe o botão de pular por alguns segundos
  /// </summary>
  /// <returns></returns>
  public IEnumerator SkipDialogue()
  {
    SkipDialogueBtn.gameObject.SetActive(true);

    // The skip button stays visible for 3 seconds after the last tap.
    yield return new WaitForSeconds(3f);

    SkipDialogueBtn.gameObject.SetActive(false);
  }

  /// <summary>
  /// Eseprea um tempo e chama o metodo
  /// </summary>
  /// <param name="time"></param>
  /// <param name="callBack"></param>
  public void WaitAndCall(float time, System.Action callBack)
  {
    LeanTween.delayedCall(time, callBack);
  }

  /// <summary>
  /// Método vazio
  /// </summary>
  public void Empty()
  {

  }
}
