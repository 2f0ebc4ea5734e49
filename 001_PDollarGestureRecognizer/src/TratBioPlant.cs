/*
 * A plant that the player drags between grid cells, using the mouse on the tablet build and a
 * Kinect hand otherwise. Grab detaches the plant from its cell and starts a coroutine that moves
 * it under the pointer while the button or hand stays closed. On release it drops onto the
 * controller's hovered cell if that cell is empty, and otherwise returns to its previous cell.
 * Lock stops any grab.
 */
using UnityEngine;
using System.Collections;
using V_Lib;

public class TratBioPlant : TratBioObject
{
    public ParticleSystem particle;
    public System.Action OnGrab;

    private int _layerDefault;
    private bool isLocked;

    public const float distFromMouse = 1.5f;

    private bool isClicked
    {
        get {
            return GameController.VersaoTablet ? Input.GetMouseButton(0) : KinectManager.KinectMouse.HandIsClosed;
        }
    }

    private Vector3 mousePosition
    {
        get
        {
            return GameController.VersaoTablet ? Input.mousePosition : GetKinectMousePosition();
        }
    }

    private Vector3 GetKinectMousePosition()
    {
        return CameraManager.CameraMain.ViewportToScreenPoint(KinectManager.KinectMouse.NormalizedPosition);
    }

    public override void Init(TratBioObjectHolder holder)
    {
        base.Init(holder);
        // The starting layer is stored so that Grabbed can restore it after the drag has switched
        // the plant to Bezier.
        _layerDefault = gameObject.layer;
        SetHolder(holder);
    }

    public void Grab()
    {

        if (isLocked)
            return;

        if (OnGrab != null)
            OnGrab();
        if (_animator)
            _animator.enabled = false;
        // Clearing the cell first leaves it empty, so the plant can be dropped back onto it.
        _holder.SetPlant(null);
        gameObject.SetLayerMask("Bezier");
        AudioManager.PlayOneShot(AudioEvent.Menu_Back);
        particle.Play();
        StartCoroutine(Grabbed());
    }

    public void Lock(bool isLocked)
    {
        this.isLocked = isLocked;
    }

    private IEnumerator Grabbed()
    {
        Camera camera = CameraManager.CameraOther;
        {
            // Vertical pointer travel is scaled into depth by twice the sine of the camera pitch,
            // so at 30 degrees the factor is 1.
            float sinCamera = Mathf.Sin(camera.transform.rotation.eulerAngles.x * Mathf.PI / 180) * 2;
            while (isClicked)
            {
                Vector3 mPos = mousePosition;                               //Get Mouse position
                mPos.x /= Screen.width;
                mPos.y /= Screen.height;
                {
                    float orthographicSizeY = camera.orthographicSize;
                    {
                        float orthographicSizeX = orthographicSizeY * camera.aspect;
                        // With orthographic size 5 and aspect 1.6, a normalized x of 0.25 gives
                        // -4, and a y of 0.5 gives depth 0 times the factor plus 1.5. Height stays
                        // unchanged.
                        transform.position = new Vector3(Mathf.Lerp(-orthographicSizeX, orthographicSizeX, mPos.x), transform.position.y, Mathf.Lerp(-orthographicSizeY, orthographicSizeY, mPos.y) * sinCamera + distFromMouse);
                        yield return null;
                    }
                }
            }
        }
        AudioManager.PlayOneShot(AudioEvent.Menu_MouseOver);
        // The drop is accepted only onto a hovered cell without a plant. Otherwise SetHolder(null)
        // falls back to the last cell.
        if (_controller.CurrentHolder && !_controller.CurrentHolder.hasPlant)
        {
            SetHolder(_controller.CurrentHolder);
        }
        else {
            SetHolder(null);
        }
            
        gameObject.SetLayerMask(_layerDefault);
    }

    public void SetHolder(TratBioObjectHolder newHolder)
    {
        // A null holder keeps the previous one, so a failed drop returns the plant there and plays
        // the back sound.
        _holder = newHolder ?? _holder;
        if (newHolder == null)
            AudioManager.PlayOneShot(AudioEvent.Menu_Back);
        if (_animator)
            _animator.enabled = _holder.isOverWater;
        _holder.SetPlant(this);
        transform.SetParent(_holder.transform);
        transform.localPosition = Vector3.forward * -0.01f;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
    }
}
