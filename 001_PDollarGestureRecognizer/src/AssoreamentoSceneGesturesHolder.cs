/*
 * Shows a row of gesture icons for one trash and tracks which gesture is due. Set builds the
 * icons, Activate places and shows the row, and each NextGesture marks the current icon done and
 * highlights the next. Awake must run before Set, which relies on the cached RectTransform.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using V_Lib;

public class AssoreamentoSceneGesturesHolder : MonoBehaviour
{
    const float size = 0.025658f;
    const float sizeRT = 100;
    const float distance = 3;
    const float spaceRT = 10;

    private Image[] _images;
    private string[] _gestures;
    private int _currentGestureID;

    public RectTransform RectTransform { get; private set; }
    public int Gestures { get; private set; }
    public string CurrentGesture => _gestures[_currentGestureID];

    void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
        HorizontalLayoutGroup layoutParent = gameObject.AddComponent<HorizontalLayoutGroup>();
        layoutParent.spacing = spaceRT;
        layoutParent.childAlignment = TextAnchor.MiddleCenter;
        // Without child control or expansion, each icon keeps its own size, and the group only
        // spaces the icons 10 units apart, centered.
        layoutParent.childForceExpandWidth = layoutParent.childForceExpandHeight = layoutParent.childControlWidth = layoutParent.childControlHeight = false;
    }

    public bool NextGesture()
    {
        // Green marks a finished gesture and yellow the one now expected. The first call, from -1,
        // only highlights the first icon.
        if(_currentGestureID >= 0)
            _images[_currentGestureID].color = Color.green;

        _currentGestureID++;
        if (_currentGestureID < _gestures.Length)
        {
            _images[_currentGestureID].color = Color.yellow;
            return true;
        }

        return false;
    }

    public void Activate(Vector3 position)
    {
        gameObject.SetActive(true);
        RectTransform.anchoredPosition = position;
    }

    public void Set(GestureItem[] gestures, Transform holder)
    {
        gameObject.SetParentAndZero(holder);

        Gestures = gestures.Length;
        _currentGestureID = -1;
        _gestures = gestures.Select(x => x.name).ToArray();
        _images = new Image[gestures.Length];
        // The width fits n icons of 100 plus n−1 gaps of 10; for example, 3 gestures give 320 by
        // 100.
        RectTransform.sizeDelta = new Vector2(sizeRT * gestures.Length + spaceRT * (gestures.Length - 1), sizeRT);
        for (int i = 0; i < _images.Length; i++)
        {
            Image image = GameObjectExtensions.New<Image>("ImgGesture_" + i.ToString("00"), RectTransform);
            image.gameObject.SetLayerMask("Over");
            image.transform.localScale = Vector3.one;
            image.preserveAspect = true;
            image.sprite = gestures[i].sprGesture;
            _images[i] = image;
        }
    }
}
