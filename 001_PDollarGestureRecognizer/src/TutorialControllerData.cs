/*
 * Serializable containers for tutorial dialogues: per-step content and layout, runtime event
 * callbacks, scene object references, scene-change options on finish, and image placement.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One dialogue step: the message, who speaks, where the box and character sit and how big they
/// are, plus the images to show and the events to fire.
/// </summary>
[Serializable]
public class TutorialData
{
    public string Message;
    public CharTalking CharTalking;

    [Header("Dialogue Box")]
    public BoxAnchor BoxAnchor;
    public Vector2 BoxSize;
    public CharAchor CharAnchor;
    public Vector2 CharSize;

    [Header("Images")]
    public DialogueImageLocation[] Images;

    [Header("Events")]
    public TutorialEventsType[] Events;
}

[Serializable]
public class TutorialEvent
{
    public TutorialEventsType Type;
    /// <summary>
    /// Unity does not serialize delegate fields, so these callbacks must be assigned in code; only
    /// Type and IsFineshed appear in the inspector.
    /// </summary>
    public Action LoadEvent;
    public Action EventMethod;
    public Action OnFinish;
    public Action OnSkip;
    public bool IsFineshed;
}

[Serializable]
public class TutorialGO
{
    [Header("Tutorial Box")]
    public RectTransform BoxHolder;
    public Image CharImage;
    public Text MessageText;

    [Header("Images References")]
    public System.Collections.Generic.List<ImagesReferences> ImagesReferences;

    [Header("Images Holder")]
    public RectTransform RectMasksHolderVP;
    public RectTransform RectMaskBaseVP;
    public RectTransform RectImagesHolderVP;
    public RectTransform RectImageBaseVP;

    public RectTransform RectMasksHolderW;
    public RectTransform RectMaskBaseW;
    public RectTransform RectImagesHolderW;
    public RectTransform RectImageBaseW;

    public Sprite[] ImagesHolderSprites;
    public Texture[] ImagesHolderMasks;

    [Header("Buttons")]
    public Button SkipDialogueBtn;

    [Header("Audio")]
    public AudioSource Source;
    public AudioClip TalkingClip;
}

[Serializable]
public class TutorialConfig
{
    [Header("Scene")]
    public bool LoadOtherSceneOnFinish;
    public ScenesName SceneName;
}
[Serializable]
public class DialogueImageLocation
{
    [Tooltip("Não esquecer de colocar a imagem na lista de imagens nas referencias.")]
    public ImageType ImageType;
    public ImageMaskType ImageMaskType;

    public bool InWorldPosition;
    public Vector2 ImagePosition;
    public Vector2 ImageSize;
    public ImageAnchor ImageAnchor;
}
/// <summary>
/// Same fields as DialogueImageLocation, except that ImageType uses TutorialImageType.
/// </summary>
[Serializable]
public class TutorialImageLocation
{
    [Tooltip("Não esquecer de colocar a imagem na lista de imagens nas referencias.")]
    public TutorialImageType ImageType;
    public ImageMaskType ImageMaskType;

    public bool InWorldPosition;
    public Vector2 ImagePosition;
    public Vector2 ImageSize;
    public ImageAnchor ImageAnchor;
}
