using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tells whether the pointer is over this UI element.
/// </summary>
public class MouseOverUIHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool PointerIn { get; private set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerIn = false;
    }
}
