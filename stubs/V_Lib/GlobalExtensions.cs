// Stand-in for V_Lib's extension methods that the game calls without `using V_Lib` (global namespace).
using System;
using UnityEngine;
using UnityEngine.UI;

public static class V_LibGlobalExtensions
{
    /// <summary>Removes the button's click listeners and makes action its click.</summary>
    public static void SetAction(this Button button, Action action)
    {
        button.onClick.RemoveAllListeners();
        if (action != null)
            button.onClick.AddListener(action.Invoke);
    }

    /// <summary>Parents the object under parent with local position zero, rotation identity and scale one.</summary>
    public static void SetParentAndZero(this GameObject gameObject, Transform parent)
    {
        Transform t = gameObject.transform;
        t.SetParent(parent, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>Puts the object and all its children on the named layer.</summary>
    public static void SetLayerMask(this GameObject gameObject, string layerName)
    {
        gameObject.SetLayerMask(LayerMask.NameToLayer(layerName));
    }

    /// <summary>Puts the object and all its children on the layer.</summary>
    public static void SetLayerMask(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        Transform t = gameObject.transform;
        for (int i = 0; i < t.childCount; i++)
            t.GetChild(i).gameObject.SetLayerMask(layer);
    }
}
