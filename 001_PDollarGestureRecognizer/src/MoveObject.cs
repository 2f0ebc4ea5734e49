/*
 * Moves an object either along one cubic Bezier segment or at constant velocity. Init starts
 * FollowBezier, which offsets the local position over one unit of game time and, with isDej set,
 * then raises the object to dejY. FixedUpdate adds constant velocity only when the game is not
 * paused, no curve is running and the speed-less Init was never called.
 */
using UnityEngine;
using System.Collections;

public class MoveObject : MonoBehaviour
{
    public bool moveLocal;

    public Vector3 speed;

    private bool _followingBezier;

    public bool followingBezier
    {
        get { return _followingBezier; }
    }

    /// <summary>
    /// Set only by the overload without speed and never cleared, so such objects never take
    /// constant-velocity motion.
    /// </summary>
    private bool tutorialExample;

    private bool isDej;
    private float dejY = 0.1f;

    public void Init(BezierCurve bezier, Vector3 speed, bool isDej = false)
    {
        this.speed = speed;
        this.isDej = isDej;
        StartCoroutine(FollowBezier(bezier));
    }

    public void Init(BezierCurve bezier, bool isDej = false)
    {
        tutorialExample = true;
        this.isDej = isDej;
        StartCoroutine(FollowBezier(bezier));
    }

    IEnumerator FollowBezier(BezierCurve bezier)
    {
        _followingBezier = true;
        float t = 0;

        var b1 = bezier.startBezier;
        // Only the first segment is followed: from startBezier to bezierPoints[0], using each
        // point's local position and handle.
        var b2 = bezier.bezierPoints[0];
        var initialPos = transform.localPosition;

        while (t < 1)
        {
            t += TimeController.deltaTime;
            // The curve value is added to the starting local position, so the path is relative to
            // where the object began.
            transform.localPosition = initialPos + V_Lib.MathfDouble.CalculateBezierPoint(t, b1.localPoint, b1.localHandler,
                                          b2.localHandler, b2.localPoint);
            yield return null;
        }

        if (isDej)
        {
            // Runs as a separate coroutine, so _followingBezier is cleared before the rise ends.
            StartCoroutine(EmergeFromWater());
        }

        _followingBezier = false;
    }

    IEnumerator EmergeFromWater()
    {
        if (transform.localPosition.y < dejY)
        {
            float time;
            if (transform.localPosition.y < 0)
            {
                // Both branches equal dejY minus y, and the loop rises one unit per second; for
                // example, y = -0.3 takes 0.4 s.
                time = Mathf.Abs(transform.localPosition.y) + dejY;
            }
            else
            {
                time = dejY - transform.localPosition.y;
            }

            float t = 0;
            while (t < time)
            {
                t += TimeController.deltaTime;
                transform.localPosition =
                    new Vector3(transform.localPosition.x,
                        transform.localPosition.y + TimeController.deltaTime,
                        transform.localPosition.z);
                yield return null;
            }

            // The last step can overshoot, so the height is snapped to dejY.
            transform.localPosition =
                new Vector3(transform.localPosition.x,
                    dejY,
                    transform.localPosition.z);
        }
        else
        {
            transform.localPosition =
                new Vector3(transform.localPosition.x,
                    dejY,
                    transform.localPosition.z);
        }
    }

    void FixedUpdate()
    {
        if (TimeController.GamePaused)
        {
            return;
        }
        
        if (_followingBezier || tutorialExample)
        {
            return;
        }

        if (moveLocal)
            transform.Translate(speed * TimeController.fixedDeltaTime);
        else
            transform.position += speed * TimeController.fixedDeltaTime;
    }
}
