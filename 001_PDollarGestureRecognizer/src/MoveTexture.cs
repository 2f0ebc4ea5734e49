/*
 * Scrolls the renderer's main texture by speed per unit of game time, resetting each offset
 * component to zero once it passes the texture scale on that axis.
 */
using UnityEngine;

public class MoveTexture : MonoBehaviour
{
    public Vector2 speed;

    Renderer _renderer;
    Material _mainMaterial;

    Vector2 _offSet;
    Vector2 _limit;

    void Start()
    {
        _renderer = GetComponent<Renderer>();
        // Works on a copy of the shared material, so other objects using it don't scroll.
        _mainMaterial = Instantiate(_renderer.sharedMaterial);

        _renderer.material = _mainMaterial;
        _limit = _mainMaterial.GetTextureScale("_MainTex");
        _limit = new Vector2(Mathf.Abs(_limit.x), Mathf.Abs(_limit.y));
    }

    void OnDestroy()
    {
        // The copy belongs to this object.
        Destroy(_mainMaterial);
    }

    public void UpdateMaterial()
    {
        _mainMaterial = GetComponent<Renderer>().material;
    }

    void Update()
    {
        _mainMaterial = _renderer.material;
        _offSet += speed * TimeController.deltaTime;
        if (_offSet.x > _limit.x)
            _offSet.x = 0;

        if (_offSet.y > _limit.y)
            _offSet.y = 0;

        _mainMaterial.mainTextureOffset = _offSet;
    }
}
