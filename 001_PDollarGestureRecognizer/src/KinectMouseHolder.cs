/*
 * Cursor prefab component that exposes the cursor rect, hand icon and fill image. It shows the
 * right- or left-hand sprite from a spritesheet on Init and again whenever UserManager reports a
 * hand change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class KinectMouseHolder : LocalMonoBehaviour
{
    public RectTransform holder;
    public Image imgHand;
    public Image imgToFill;

    private Sprite _rightHand, _leftHand;

    public void Init()
    {
        // Resets the scale after the holder is instantiated under the canvas with its world
        // position kept.
        transform.localScale = Vector3.one;

        var sprites = Resources.LoadAll<Sprite>("ArtsContents/Misc/Textures/Menus/TEX_Menu_Spritesheet");
        _rightHand = sprites.FirstOrDefault(x => x.name.Equals("TEX_Menu_Icone_MaoDir_1"));
        _leftHand = sprites.FirstOrDefault(x => x.name.Equals("TEX_Menu_Icone_MaoEsq_1"));

        UserManager.OnHandChanged += SetHandSprite;
        SetHandSprite();
    }

    public void SetHandSprite()
    {
        imgHand.sprite = UserManager.UsingRightHand ? _rightHand : _leftHand;
    }
}
