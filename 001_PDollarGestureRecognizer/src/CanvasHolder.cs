/*
 * Gives access to the Canvas, RectTransform, CanvasScaler and GraphicRaycaster of a canvas object
 * tagged with a CanvasType. Each property looks its component up on first access and caches it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
[RequireComponent(typeof(GraphicRaycaster))]
public class CanvasHolder : MonoBehaviour
{
    public CanvasType type;

    Canvas _canvas;
    RectTransform _rectTransform;
    CanvasScaler _canvasScaler;
    GraphicRaycaster _graphicRaycaster;

    public Canvas Canvas
    {
        get
        {
            // A null cache triggers a new lookup, and so does a destroyed component, because Unity
            // overrides == for destroyed objects.
            if (_canvas == null) 
                _canvas = GetComponent<Canvas>();

            return _canvas;
        }
    }
    public RectTransform RectTransform
    {
        get
        {
            if (_rectTransform == null) 
                _rectTransform = GetComponent<RectTransform>();

            return _rectTransform;
        }
    }
    public CanvasScaler CanvasScaler
    {
        get
        {
            // This searches children as well, but GetComponentInChildren checks the object itself
            // first, so the required component on this object is returned.
            if (_canvasScaler == null) 
                _canvasScaler = GetComponentInChildren<CanvasScaler>();
            
            return _canvasScaler;
        }
    }
    public GraphicRaycaster GraphicRaycaster
    {
        get
        {
            if (_graphicRaycaster == null)  
                _graphicRaycaster = GetComponentInChildren<GraphicRaycaster>();
            
            return _graphicRaycaster;
        }
    }
}
