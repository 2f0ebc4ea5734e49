using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of a prefab made up front and reused: an inactive copy is free, and more are made when
/// none is.
/// </summary>
public class Pool<T> where T : Component
{
    T _prefab;
    Transform _parent;
    bool _canGrow;
    bool _worldPositionStays;
    bool _startInactive;

    List<T> _items = new List<T>();

    public void CreatePool(T prefab, int count, bool canGrow, Transform parent, bool worldPositionStays, bool startInactive)
    {
        _prefab = prefab;
        _canGrow = canGrow;
        _parent = parent;
        _worldPositionStays = worldPositionStays;
        _startInactive = startInactive;

        for (int i = 0; i < count; i++)
        {
            NewItem();
        }
    }

    /// <summary>
    /// The first inactive copy; a new one when all are in use and the pool can grow, else null.
    /// </summary>
    public T GetItem()
    {
        foreach (T item in _items)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }

        return _canGrow ? NewItem() : null;
    }

    T NewItem()
    {
        T item = Object.Instantiate(_prefab);
        item.transform.SetParent(_parent, _worldPositionStays);
        if (_startInactive)
        {
            item.gameObject.SetActive(false);
        }

        _items.Add(item);
        return item;
    }
}
