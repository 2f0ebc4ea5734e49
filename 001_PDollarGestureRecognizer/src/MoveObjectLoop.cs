/*
 * Moves an object back and forth on each axis independently. Each physics step adds direction
 * times speed, per axis, scaled by game delta time. Each axis's timer reverses that axis's
 * direction when it passes its duration.
 */
using UnityEngine;

public class MoveObjectLoop : MonoBehaviour
{
    public Vector3 direction;
    public Vector3 speed;
    public Vector3 duration;

    private Vector3 elapsedTime;

    public Vector3 Translation
    {
        get
        {
            var result = direction;
            result.x *= speed.x;
            result.y *= speed.y;
            result.z *= speed.z;
            return result;
        }
    }

    void Awake()
    {
        // A random starting phase keeps copies of the object from moving in step.
        elapsedTime = duration * Random.value;
    }

    void FixedUpdate()
    {
        transform.localPosition += Translation * TimeController.deltaTime;

        elapsedTime += Vector3.one * TimeController.deltaTime;
        if (elapsedTime.x > duration.x)
        {
            // Resetting to -duration makes every swing after the first last 2 × duration; for
            // example, duration 1 gives a 2 s swing.
            elapsedTime.x = -duration.x;
            direction.x *= -1f;
        }
        if (elapsedTime.y > duration.y)
        {
            elapsedTime.y = -duration.y;
            direction.y *= -1f;
        }
        if (elapsedTime.z > duration.z)
        {
            elapsedTime.z = -duration.z;
            direction.z *= -1f;
        }
    }
}
