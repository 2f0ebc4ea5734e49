using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraHolder : MonoBehaviour
{
    public CameraType type;
    public bool AdjustFormat;

    // The size the camera had before its first Adjust, so later calls scale from it again.
    private float _defaultSize;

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
            // Scales the size the camera started with, so a further call to Adjust (Awake, then
            // CameraController.Init) gives the same size.
            if (_defaultSize == 0)
                _defaultSize = camera.orthographicSize;
            camera.orthographicSize = _defaultSize * targetaspect / windowaspect;
        }
    }

}
