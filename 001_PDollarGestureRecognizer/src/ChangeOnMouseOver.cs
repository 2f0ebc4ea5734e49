using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One point of a drawn sequence: active while the pointer is over it, its image coloured by its
/// state.
/// </summary>
public class ChangeOnMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public int Id;
    public Image image;
    public Color colorDefault = Color.white, colorActive = Color.yellow, colorRight = Color.green, colorWrong = Color.red;

    public bool Active { get; private set; }
    public bool WasActivated { get; set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Active = true;
        if (image) image.color = colorActive;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Active = false;
    }

    public void SetState(bool correct)
    {
        if (image) image.color = correct ? colorRight : colorWrong;
    }

    public void Reset()
    {
        Active = WasActivated = false;
        if (image) image.color = colorDefault;
    }
}
