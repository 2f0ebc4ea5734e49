/*
 * Serializable data classes, edited in the Unity inspector, that hold the setup for dialogue
 * scenes. DialogueData describes one line of dialogue: its text, the speaking character, anchors
 * and sizes for the box and the character, and image layout entries. DialogueGO collects the scene
 * objects a dialogue is drawn with. These include viewport and world mask holders, the skip
 * button, the audio source, per-character talking clips and text timing values. AudioClipTalking
 * pairs a character with a PC clip and a mobile clip plus pitch and volume bounds, and
 * DialogueConfig holds a scene-loading flag with a scene name.
 */
using UnityEngine;

#region Sub classes
[System.Serializable]
public class DialogueData
{
    public string Message;
    public CharTalking CharTalking;

    //-- Dialogue Box Settings
    [Header("Dialogue Box")]
    public BoxAnchor BoxAnchor;
    public Vector2 BoxSize;

    //-- Character Settings
    public CharAchor CharAnchor;
    public Vector2 CharSize;

    //-- Image Structure Settings
    [Header("Images")]
    public DialogueImageLocation[] Images;
}

[System.Serializable]
public class DialogueGO
{
    //-- Main Parent
    public GameObject Parent;

    //-- Box Settings
    [Header("Dialogue Box")]
    public RectTransform BoxHolder;

    //-- Character Settings
    //-- Referece Dialogue
    public UnityEngine.UI.Image CharImage;
    public UnityEngine.UI.Text MessageText;

    //-- Image Settings 
    [Header("Images References")]
    public System.Collections.Generic.List<ImagesReferences> ImagesReferences;

    //-- Image Structure Settings
    [Header("Images Holder")]
    //-- View Port Masks Settings
    public RectTransform RectMasksHolderVP;
    public RectTransform RectMaskBaseVP;
    public RectTransform RectImagesHolderVP;
    public RectTransform RectImageBaseVP;
    //-- World Masks Settings
    public RectTransform RectMasksHolderW;
    public RectTransform RectMaskBaseW;
    public RectTransform RectImagesHolderW;
    public RectTransform RectImageBaseW;
    public RectTransform RectMasked;
    //-- Holders
    public Sprite[] ImagesHolderSprites;
    public Texture[] ImagesHolderMasks;

    //-- Button Holder

    [Header("Buttons")]
    public UnityEngine.UI.Button SkipDialogueBtn;

    //-- Audio Settings
    //-- References

    [Header("Audio")]
    public AudioSourcePlus Source;
    public System.Collections.Generic.List<AudioClipTalking> TalkingClips;

    /// <summary>
    /// Range only limits the inspector sliders: WaitTimeAfterText to 0–4 and LetterWaitTime to
    /// 0–0.3.
    /// </summary>
    [Range(0, 4f)]
    public float WaitTimeAfterText;
    [Range(0, 0.3f)]
    public float LetterWaitTime;
}

[System.Serializable]
public class AudioClipTalking
{
    public CharTalking Char;
    public AudioClip ClipPC;
    public AudioClip ClipMobile;

    /// <summary>
    /// Each Min/Max pair bounds a range of pitch or volume values for this character's talking
    /// clip.
    /// </summary>
    public float MinPitch;
    public float MaxPitch;

    public float MinVol;
    public float MaxVol;
}

[System.Serializable]
public class ImagesReferences
{
    public ImageType ImageType;
    public GameObject Sprite;
}
#endregion
#region Global Classes
[System.Serializable]
public class DialogueConfig
{
    //-- Dialogue Settings
    [Header("Scene")]
    public bool LoadOtherSceneOnFinish;
    public ScenesName SceneName;
}
#endregion
