/*
 * Clicks UI elements with the Kinect cursor, either by dwelling on them or by pushing toward them.
 * Every MouseOverTestFrequence seconds, Update raycasts the cursor's screen position through the
 * popup, menu and default canvases in that order. The first interactable Selectable that is hit
 * becomes current, and SelectRoutine then fills the cursor image over ClickDelay seconds before
 * clicking it. While a selection is held, a forward push of the wrist clicks at once. Init reads
 * KinectMouse.mouseHolder, so KinectMouse.Init must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KinectMouseClicker : LocalMonoBehaviour
{
    // Inputs        
    [Range(0f, .5f)]
    public float MouseOverTestFrequence = .1f;
    [Range(.5f, 2f)]
    public float ClickDelay = .5f;

    // Internal
    private GraphicRaycaster[] _graphicRaycasters;
    private Selectable _currentSelectable;
    private KinectMouse _kinectMouse;
    private Image _imgToFill;

    private float _testTimer, _prevZ;
    private bool _checkingZ;
    private Coroutine _coroutine;

    public void Init()
    {
        var canvasManager = CanvasManager;

        List<GraphicRaycaster> raycasters = new List<GraphicRaycaster>();
        if (canvasManager.PopUpCanvas) raycasters.Add(canvasManager.PopUpCanvas.GraphicRaycaster);
        if (canvasManager.MenuCanvas) raycasters.Add(canvasManager.MenuCanvas.GraphicRaycaster);
        if (canvasManager.DefaultCanvas) raycasters.Add(canvasManager.DefaultCanvas.GraphicRaycaster);

        _graphicRaycasters = raycasters.ToArray();

        _kinectMouse = KinectManager.KinectMouse;
        _imgToFill = _kinectMouse.mouseHolder.imgToFill;
    }


    /// <summary>
    /// Records the wrist depth at selection time as the baseline for the push test in Update.
    /// </summary>
    void Select(Selectable selectable)
    {
        _currentSelectable = selectable;
        _currentSelectable.Select();

        _checkingZ = true;
        _prevZ = _kinectMouse.NormalizedPosition.z;

        StartCoroutine(SelectRoutine());
    }

    /// <summary>
    /// Captures the selection so the loop ends when Deselect or a new Select replaces it. The fill
    /// rises from 0 toward 1 as the timer runs down, so it is half full with ClickDelay/2 left.
    /// Only a countdown that went below zero clicks, and only a Button.
    /// </summary>
    IEnumerator SelectRoutine()
    {
        var btToClick = _currentSelectable;

        float timer = ClickDelay;
        while (btToClick == _currentSelectable && timer > 0)
        {
            _imgToFill.fillAmount = Mathf.Lerp(1, 0, (timer / ClickDelay));
            timer -= Time.deltaTime;
            yield return null;
        }

        if (timer < 0 && btToClick.GetComponent<Button>())
        {
            btToClick.GetComponent<Button>().onClick.Invoke();
        }

        _imgToFill.fillAmount = 0;
    }

    void Deselect()
    {
        if (_imgToFill)
        {
            _imgToFill.fillAmount = 0;
        }

        _currentSelectable = null;
        _checkingZ = false;

        if (EventSystem.current.currentSelectedGameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        if (_coroutine != null) StopCoroutine(_coroutine);
        _coroutine = null;
    }

    void Update()
    {
        _testTimer += Time.deltaTime;

        if (_checkingZ)
        {
            // _prevZ tracks the farthest wrist depth since selection, and a drop of more than 0.8
            // below it counts as a push. Example: a peak of 2.5 and a current value of 1.6, which
            // is below 1.7, triggers a click.
            if (_prevZ < _kinectMouse.NormalizedPosition.z)
            {
                _prevZ = _kinectMouse.NormalizedPosition.z;
            }
            else if (_prevZ - .8f > _kinectMouse.NormalizedPosition.z)
            {
                var btn = _currentSelectable.GetComponent<Button>();
                if (btn)
                {
                    btn.onClick.Invoke();
                    Deselect();
                    return;
                }

                var toggle = _currentSelectable.GetComponent<Toggle>();
                if (toggle)
                {
                    // OnSubmit flips the toggle the way a submit event would; the event data is
                    // not used.
                    toggle.OnSubmit(null);
                    Deselect();
                    return;
                }
            }
        }

        if (_testTimer > MouseOverTestFrequence)
        {
            // Subtracting the period instead of zeroing the timer keeps the test cadence steady
            // across uneven frames.
            _testTimer -= MouseOverTestFrequence;

            var results = new List<RaycastResult>();
            PointerEventData pointerData = new PointerEventData(null);
            pointerData.position = _kinectMouse.GetRelativePosition(new Vector2(Screen.width, Screen.height));

            bool found = false;
            for (int i = 0; i < _graphicRaycasters.Length; i++)
            {
                // Canvases are tried in priority order, and after a hit the later ones are
                // skipped.
                if (found) break;

                results.Clear();
                _graphicRaycasters[i].Raycast(pointerData, results);
                if (results != null && results.Count > 0)
                {
                    for (int j = 0; j < results.Count; j++)
                    {
                        // A BlockMouse-tagged object hides what lies under it in this canvas, but
                        // the next canvas is still tested.
                        if (results[j].gameObject.CompareTag("BlockMouse"))
                        {
                            break;
                        }

                        var item = results[j].gameObject.GetComponent<Selectable>();
                        if (item && item.interactable)
                        {
                            found = true;
                            // Hovering the item that is already current keeps its countdown
                            // running.
                            if (item != _currentSelectable || _currentSelectable == null)
                            {
                                Deselect();
                                Select(item);
                            }
                            break;
                        }
                    }
                }
            }

            // With nothing selectable under the cursor, the current selection is dropped and the
            // fill is cleared.
            if (!found && _currentSelectable)
            {
                Deselect();
            }
        }
    }
}
