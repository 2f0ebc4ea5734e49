/*
 * Throwable object of a tipoDePoluicao type that drifts and can be grabbed, thrown and absorbed by
 * a receiver. Update sets the rigidbody velocity from _direction, _speed and the shared time scale
 * until the object is Collected. Collect parents it to a holder and Throw sends it back into play.
 * Walls redirect it or start the Returning coroutine, and Absorb tweens it into a receiver and
 * destroys it. Init must run first, since it caches the rigidbody and the controllers that the
 * other methods use.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class FontesPoluicaoObject : LocalMonoBehaviour
{
    public FontesDePoluicaoTipo tipoDePoluicao;
    public float size;
    public GameObject grabParticle;
    public GameObject hitParticle;

    /// <summary>
    /// Order matters: Update compares against Collected, so Free, Throwed and Absorved all keep
    /// having their velocity set each frame.
    /// </summary>
    public enum State { Free, Throwed, Absorved, Collected }
    public int ID { get; private set; }
    public State CurrentState { get; private set; }
    Rigidbody _rigidbody;
    Vector3 _direction;

    Vector3 _defaultDirection;
    float _timeToReturn;
    float _speed;
    G5FontesDePoluicaoController _controller;
    TimeController _timeController;

    public void Init(int id, float speed, Vector3 direction)
    {
        ID = id;
        _timeToReturn = 2;
        _controller = (G5FontesDePoluicaoController)MiniGameManager;
        _timeController = TimeManager;
        _rigidbody = GetComponent<Rigidbody>();
        this._speed = speed;
        _direction = _defaultDirection = direction;
        AudioManager.PlayOneShot(AudioEvent.G5_SpawnObject);
    }

    public void Collect(Transform parent)
    {
        AudioManager.PlayOneShot(AudioEvent.G5_HoldObject);
        Instantiate(grabParticle, transform.position, grabParticle.transform.rotation);
        CurrentState = State.Collected;
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
        _rigidbody.velocity = Vector3.zero;

        // The collect callback is cleared after it fires, so it runs at most once per
        // registration.
        if (isTutorial && onCollectTutorial != null)
        {
            onCollectTutorial();
            onCollectTutorial = null;
        }
    }

    System.Action onCollectTutorial;
    System.Action onAbsorbTutorial;
    bool isTutorial;

    public void Absorb(FontesDePoluicaoTipo tipo, Vector3 position, Vector3 particlePosition)
    {
        // A mismatched type costs damage only outside the tutorial and only when the level enables
        // it; with NotAbsorbWrongItens unset, the object is still absorbed.
        if (tipo != tipoDePoluicao)
        {
            if (_controller.DamagePerWrongMove && !isTutorial)
                _controller.TakeDamage(FontesDePoluicaoDano.wrongObject);

            if (_controller.NotAbsorbWrongItens)
                return;
        }
        AudioManager.PlayOneShot(AudioEvent.G1_Success);
        CurrentState = State.Absorved;
        _rigidbody.velocity = Vector3.zero;
        // The tweens run on manual time; the 0.99 s delayed call spawns the hit particle and
        // counts the destroy just before the 1 s scale-down ends and destroys the object.
        LeanTween.move(gameObject, position, 1f).setEase(LeanTweenType.easeOutExpo).setUseManualTime(true);
        LeanTween.delayedCall(0.99f,
            () =>
            {
                Instantiate(hitParticle, particlePosition, hitParticle.transform.rotation);
                _controller._objectsDestroyed++;
            });
        LeanTween.scale(gameObject, Vector3.zero, 1f).setUseManualTime(true).setDestroyOnComplete(true);

        if (isTutorial && onAbsorbTutorial != null)
            onAbsorbTutorial();
    }

    void Update()
    {
        transform.rotation = Quaternion.identity;
        if (CurrentState < State.Collected)
            _rigidbody.velocity = _direction * _speed * TimeController.timeScale;
    }

    public void Throw(Vector3 newDirection, float velocity)
    {
        _speed = velocity;
        if (isTutorial)
        {
            var receiver = _controller.receivers.FirstOrDefault(x => x.fonteEsperada == tipoDePoluicao);
            // In the tutorial, the caller's direction is replaced by one aimed at the receiver
            // expecting this type. With the receiver at (3,0,0) and the object at the origin,
            // newDirection is (-1,0,0), and the -2 below turns it into (2,0,0).
            newDirection = ((receiver.transform.position - transform.position) * -2).normalized;
            _rigidbody.velocity = Vector3.zero;
            _speed = _controller.ObjectsVelocity;

        }
        AudioManager.PlayOneShot(AudioEvent.G1_CloseHand);
        CurrentState = State.Throwed;
        // Outside the tutorial, this reverses and doubles the given direction.
        _direction = newDirection * -2;
        _timeController.SetPause(false, true);
        transform.SetParent(_controller.trnObjectsParent);
    }

    void OnTriggerEnter(Collider collider)
    {
        FontesPoluicaoWall wall = collider.GetComponent<FontesPoluicaoWall>();
        if (wall)
        {
            switch (wall.wallType)
            {
                // The top wall sends thrown objects right, and the bottom wall counts any
                // uncollected object as lost and deals damage. The side walls start a bounce back
                // for thrown objects.
                case FontesPoluicaoWall.Wall.up:
                    if (CurrentState == State.Throwed)
                        _direction = Vector3.right;
                    break;
                case FontesPoluicaoWall.Wall.down:
                    if (CurrentState == State.Collected)
                        return;
                    CurrentState = State.Absorved;
                    _controller.TakeDamage(FontesDePoluicaoDano.lostObject);
                    break;
                case FontesPoluicaoWall.Wall.left:
                    if (CurrentState == State.Throwed)
                        StartCoroutine(Returning());
                    break;
                default:
                    if (CurrentState == State.Throwed)
                        StartCoroutine(Returning());
                    break;
            }
        }
    }

    IEnumerator Returning()
    {
        AudioManager.PlayOneShot(AudioEvent.G3_HitObjects);
        float timer = _timeToReturn;
        float fullTimer = timer;
        _speed = _controller.ObjectsVelocity;
        // The direction is reversed and scaled down to zero over _timeToReturn; for example, with
        // 1.5 s of 2 left it is 0.75 of the reversed vector. A grab or throw that changes the
        // state from Free ends the loop early.
        Vector3 currentDirection = _direction * -1;
        CurrentState = State.Free;
        while (timer > 0 && CurrentState == State.Free)
        {
            timer -= TimeController.deltaTime;
            _direction = currentDirection * (timer / fullTimer);
            yield return null;
        }
        if (CurrentState == State.Free)
            _direction = _defaultDirection;
    }

    public void CollectTutorial(System.Action eventFineshed)
    {
        onCollectTutorial = eventFineshed;
        isTutorial = true;
    }

    public void AbsorbTutorial(System.Action eventFineshed)
    {
        onAbsorbTutorial = eventFineshed;
        isTutorial = true;
    }
}
