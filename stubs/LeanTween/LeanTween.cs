// Stand-in for the LeanTween package's LeanTween (outside package code): the tweens the game starts. A hidden
// "~LeanTween" object advances every live tween each frame by Time.deltaTime (a manual-time one by dtManual) and calls its completion.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
    static LeanTween s_runner;
    static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    public static float dtManual;

    void Update()
    {
        float dt = Time.deltaTime;
        // Tweens started by a completion join the list and begin advancing next frame.
        foreach (var tween in s_tweens.ToArray())
        {
            if (!s_tweens.Contains(tween)) continue;
            if (tween.hasTarget && tween.target == null) { s_tweens.Remove(tween); continue; }
            if (!tween.Advance(tween.useManualTime ? dtManual : dt)) continue;
            s_tweens.Remove(tween);
            tween.onComplete?.Invoke();
            if (tween.destroyOnComplete && tween.target != null) Destroy(tween.target);
        }
    }

    static LTDescr Push(GameObject target, float time, Action onStart, Action<float> apply)
    {
        if (s_runner == null)
        {
            // A new runner means the old one went with its world: its tweens are gone too.
            s_tweens.Clear();
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            s_runner = go.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = target, hasTarget = target != null, time = time, onStart = onStart, apply = apply };
        s_tweens.Add(tween);
        return tween;
    }

    static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
    static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }

    // The angle equal to "to" (mod 360) that lies nearest to "from", so a rotation takes the short way.
    static float ClosestAngle(float from, float to)
    {
        float diff = (to - from) % 360;
        if (diff > 180) diff -= 360;
        if (diff < -180) diff += 360;
        return from + diff;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Push(null, delayTime, null, null).setOnComplete(callback);
    }

    // Tied to GAMEOBJECT: dropped once it is destroyed.
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Push(gameObject, delayTime, null, null).setOnComplete(callback);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Push(gameObject, time, null, r => callOnUpdate(Lerp(from, to, r)));
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Push(rectTrans.gameObject, time, () => from = rectTrans.anchoredPosition,
            r => rectTrans.anchoredPosition = Lerp(from, to, r));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Push(gameObject, time, () => from = gameObject.transform.position,
            r => gameObject.transform.position = Lerp(from, to, r));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Push(gameObject, time, () => from = gameObject.transform.localScale,
            r => gameObject.transform.localScale = Lerp(from, to, r));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Push(rectTrans.gameObject, time, () => from = rectTrans.localScale,
            r => rectTrans.localScale = Lerp(from, to, r));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero, end = to;
        return Push(gameObject, time,
            () =>
            {
                from = gameObject.transform.localEulerAngles;
                end = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
            },
            r => gameObject.transform.localEulerAngles = Lerp(from, end, r));
    }

    // The alpha of the rect's graphic and of every graphic below it; "from" is the rect's own alpha.
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        float from = 1;
        return Push(rectTrans.gameObject, time,
            () => { var g = rectTrans.GetComponent<Graphic>(); from = g != null ? g.color.a : 1; },
            r =>
            {
                float a = Lerp(from, to, r);
                foreach (var g in rectTrans.GetComponentsInChildren<Graphic>(true))
                {
                    var c = g.color;
                    c.a = a;
                    g.color = c;
                }
            });
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        float from = 1;
        return Push(canvasGroup.gameObject, time, () => from = canvasGroup.alpha,
            r => canvasGroup.alpha = Lerp(from, to, r));
    }

    // The colour of the rect's graphic and of every graphic below it; "from" is the rect's own colour.
    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        Color from = Color.white;
        return Push(rectTrans.gameObject, time,
            () => { var g = rectTrans.GetComponent<Graphic>(); if (g != null) from = g.color; },
            r =>
            {
                var c = new Color(Lerp(from.r, to.r, r), Lerp(from.g, to.g, r), Lerp(from.b, to.b, r), Lerp(from.a, to.a, r));
                foreach (var g in rectTrans.GetComponentsInChildren<Graphic>(true)) g.color = c;
            });
    }
}
