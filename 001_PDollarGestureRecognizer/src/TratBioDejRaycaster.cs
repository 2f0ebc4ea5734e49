using UnityEngine;

/// <summary>
/// The sensor's hands over the board; the game starts it outside the tablet build and releases it
/// from the tutorial when the game starts. No mouse moves on the sensor build, so it sends the
/// holders the mouse messages the tablet's touch gives them: enter and exit as the hand's ray
/// through the main camera moves over them, down when the hand closes over one.
/// </summary>
public class TratBioDejRaycaster : LocalMonoBehaviour
{
    public bool isTutorial;

    private KinectController _kinectController;
    private KinectMouse _kinectMouse;
    private TratBioObjectHolder _currentHolder;
    private bool _wasClosed;

    public void Init()
    {
        isTutorial = true;
        _kinectController = KinectManager;
        _kinectMouse = _kinectController.KinectMouse;
        // A hand already closed at the start grabs nothing until it opens and closes again.
        _wasClosed = true;
    }

    void Update()
    {
        // Only the sensor build starts it (Init); on the tablet it stays idle.
        if (_kinectMouse == null)
            return;

        bool closed = _kinectMouse.HandIsClosed;
        bool closing = closed && !_wasClosed;
        _wasClosed = closed;

        if (isTutorial || TimeController.GamePaused || _kinectController.MainBody == null)
            return;

        TestHover();
        if (closing && _currentHolder)
            _currentHolder.OnMouseDown();
    }

    void TestHover()
    {
        // The same screen point the dragged plant follows (TratBioPlant).
        Camera camera = CameraManager.CameraMain;
        Ray ray = camera.ScreenPointToRay(camera.ViewportToScreenPoint(_kinectMouse.NormalizedPosition));
        RaycastHit hit;
        TratBioObjectHolder holder = null;
        if (Physics.Raycast(ray, out hit, camera.farClipPlane - camera.nearClipPlane))
            holder = hit.collider.GetComponent<TratBioObjectHolder>();

        if (holder == _currentHolder)
            return;
        if (_currentHolder)
            _currentHolder.OnMouseExit();
        _currentHolder = holder;
        if (_currentHolder)
            _currentHolder.OnMouseEnter();
    }
}
