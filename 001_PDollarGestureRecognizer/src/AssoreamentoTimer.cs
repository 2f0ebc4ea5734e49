/*
 * Drives a countdown image. SetTimer caches the RectTransform and the duration, and StartTimer
 * places, sizes and restarts it. Update drains the fill and recolors it until time runs out, then
 * invokes onTimerFinish repeatedly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AssoreamentoTimer : MonoBehaviour
{
    public Image imgTimer;
    public Gradient gradientColor;
    public Vector2 sizeDefault;
    public Vector2 sizeMultiplier;
    public TimerFinishDelegate onTimerFinish;

    private RectTransform _rectTransform;
    private float _timer = 0;
    private float _fullTimer = 0;
    private bool isTakeDamage;

    public void SetTimer(float timer)
    {
        _rectTransform = GetComponent<RectTransform>();
        _fullTimer = timer;
        isTakeDamage = false;
    }
    public void ResetTimer(float timer)
    {
        _fullTimer = timer;
        _timer = timer;
        StopAllCoroutines();
        isTakeDamage = false;
    }
    public void StartTimer(Vector2 anchor, int size)
    {
        gameObject.SetActive(true);
        _rectTransform.anchoredPosition = anchor;
        if (size < 2)
            size = 2;
        // Sizes below 2 are raised to 2, so the box is at least sizeMultiplier × 2 + sizeDefault.
        _rectTransform.sizeDelta = sizeMultiplier * size + sizeDefault;
        _timer = _fullTimer;
        StopAllCoroutines();
        isTakeDamage = false;
    }

    void Update()
    {
        if (GameController.IsOnDialoge) return;

        _timer -= TimeController.deltaTime;
        // Lerp clamps the remaining fraction to 0–1, so once time is up the image stays empty and
        // at the gradient's start.
        imgTimer.fillAmount = Mathf.Lerp(0, 1, _timer / _fullTimer);
        imgTimer.color = gradientColor.Evaluate(_timer / _fullTimer);

        // isTakeDamage allows only one repeating callback coroutine. It runs every half second
        // until ResetTimer or StartTimer stops all coroutines.
        if (_timer < 0 && !isTakeDamage)
        {
            isTakeDamage = true;
            StartCoroutine(TimerFinished());
        }
    }

    IEnumerator TimerFinished()
    {
        while (true)
        {
            onTimerFinish();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public delegate void TimerFinishDelegate();
}
