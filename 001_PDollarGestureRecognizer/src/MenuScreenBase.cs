/*
 * Base for menu screens. Init caches the MenuController and clears _needToInitialize, Open shows
 * the screen and fades bgImage to screenBgColor over half a second, and Close hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScreenBase : LocalMonoBehaviour
{
    [Header("Screen Config")]
    public MenuController.Menus screen;
    public MenuController.Menus returnTo;
    public Color screenBgColor;


    [Header("Screen Refs")]
    public Image bgImage;

    protected MenuController _menuController;

    /// <summary>
    /// Subclasses check this in Open to skip their data setup until Init has run.
    /// </summary>
    protected bool _needToInitialize = true;

    public virtual void Init()
    {
        _menuController = MenuManager;

        _needToInitialize = false;
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);

        LeanTween.color(bgImage.rectTransform, screenBgColor, .5f);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
