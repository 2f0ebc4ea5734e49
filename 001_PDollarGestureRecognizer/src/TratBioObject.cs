using UnityEngine;

/// <summary>
/// Base of what a grid spot holds: keeps the holder, the mini-game controller and the animator
/// (none on an object without one).
/// </summary>
public class TratBioObject : LocalMonoBehaviour
{
    protected TratBioObjectHolder _holder;
    protected G6TratamentoBiologicoController _controller;
    protected Animator _animator;

    public virtual void Init(TratBioObjectHolder holder)
    {
        _holder = holder;
        _controller = (G6TratamentoBiologicoController)MiniGameManager;
        _animator = GetComponent<Animator>();
    }
}
