/*
 * Flashes every mesh renderer under the object, inactive ones included, and then restores the
 * colors read in Awake; Highlight sets red or white and restores nothing.
 */
using System.Collections;
using UnityEngine;

public class BlinkObject : MonoBehaviour
{
    private Renderer[] _renderers;
    private Color[] _defaultColors;

    private void Awake()
    {
        _renderers = GetComponentsInChildren<MeshRenderer>(true);
        _defaultColors = new Color[_renderers.Length];
        for (int i = 0; i < _renderers.Length; i++)
        {
            // Reading material gives each renderer its own instance, so these colors and later
            // changes leave shared materials alone.
            _defaultColors[i] = _renderers[i].material.color;
        }
    }

    public void StartBlink()
    {
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        var setToRed = true;
        // Three colors are shown for 0.1 s each: red, yellow, red.
        for (var blinkCount = 3; blinkCount > 0; blinkCount--)
        {
            SetColor(setToRed ? Color.red : Color.yellow);
            yield return TimeController.WaitForSeconds(0.1f);
            setToRed = !setToRed;
        }

        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.color = _defaultColors[i];
        }
    }

    void SetColor(Color color)
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.color = color;
        }
    }
    
    public void Highlight(bool active)
    {
        SetColor(active ? Color.red : Color.white);
    }
}
