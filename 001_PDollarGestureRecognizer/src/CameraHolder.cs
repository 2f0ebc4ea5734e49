using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraHolder : MonoBehaviour
{
    public CameraType type;
    public bool AdjustFormat;

    public Camera camera
    {
        get
        {
            return GetComponent<Camera>();
        }
    }

    private void Awake()
    {
        Adjust();
    }

    public void Adjust()
    {
        if (AdjustFormat)
        {
            // Scales the orthographic size by 16:9 over the window aspect, so on a 4:3 screen
            // (1.333) the size grows by 1.778 / 1.333 = 1.333.
            float targetaspect = 16.0f / 9.0f;
            float windowaspect = (float)Screen.width / (float)Screen.height;
            // This multiplies the current size, so each further call to Adjust compounds the
            // change.
            camera.orthographicSize *= targetaspect / windowaspect;
        }
    }

}
