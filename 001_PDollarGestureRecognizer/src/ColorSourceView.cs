/*
 * Shows the Kinect colour camera image on this object's material, mirrored horizontally, fetching
 * the texture again every frame.
 */
using UnityEngine;

[RequireComponent(typeof(ColorSourceManager))]
public class ColorSourceView : MonoBehaviour 
{
   
    private ColorSourceManager _ColorSourceManager;
    private Renderer _renderer;
    
    void Start()
    {
        _ColorSourceManager = GetComponent<ColorSourceManager>();
        _renderer = gameObject.GetComponent<Renderer>();

        // An x scale of -1 flips the texture left to right.
        _renderer.material.SetTextureScale("_MainTex", new Vector2(-1, 1));

    }

    // Update is called once per frame
    void Update () 
    {
        _renderer.material.mainTexture = _ColorSourceManager.GetColorTexture();
    }
}
