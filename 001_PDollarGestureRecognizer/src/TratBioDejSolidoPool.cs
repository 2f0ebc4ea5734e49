/*
 * Keeps every solid of the board in one list and hands out a free one on request. Each copy is
 * made inactive, parented, given the pool's rotation and scale and bound to the controller and
 * speed as it is created, so callers only call GetItem and then Set on the result. A solid counts
 * as free while its object is inactive, and when none is free the pool makes another, with no
 * limit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The solids of the board, made inactive up front; an inactive one is free.
/// </summary>
public class TratBioDejSolidoPool
{
    private readonly G6TratamentoBiologicoController _controller;
    private readonly TratBioDejSolido _prefab;
    private readonly float _speed;
    private readonly Vector3 _scale;
    private readonly Transform _parent;
    private readonly List<TratBioDejSolido> _items = new List<TratBioDejSolido>();

    public TratBioDejSolidoPool(G6TratamentoBiologicoController controller, TratBioDejSolido prefab, int count, float speed, Vector3 scale, Transform parent)
    {
        _controller = controller;
        _prefab = prefab;
        _speed = speed;
        _scale = scale;
        _parent = parent;

        for (int i = 0; i < count; i++)
        {
            NewItem();
        }
    }

    /// <summary>
    /// A free solid, or a new one when none is free.
    /// </summary>
    public TratBioDejSolido GetItem()
    {
        foreach (TratBioDejSolido item in _items)
        {
            if (!item.gameObject.activeSelf)
                return item;
        }
        return NewItem();
    }

    private TratBioDejSolido NewItem()
    {
        TratBioDejSolido item = Object.Instantiate(_prefab);
        // The suffix is the list size before the add, so the third copy is named after the prefab
        // plus " 2".
        item.name = _prefab.name + " " + _items.Count;
        // Inactive from the start, so the copy counts as free until TratBioDejSolido.Set activates
        // it.
        item.gameObject.SetActive(false);
        item.transform.SetParent(_parent);
        // Rotation and scale are set after parenting, as local values, so every copy sits the same
        // way and at the same size in the parent's space.
        item.transform.localRotation = Quaternion.identity;
        item.transform.localScale = _scale;
        item.Init(_controller, _speed);
        _items.Add(item);
        return item;
    }
}
