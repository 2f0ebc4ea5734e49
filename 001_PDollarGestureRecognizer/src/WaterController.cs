/*
 * Tints water meshes by game health. Reload gathers the MeshRenderers of objects tagged Water, and
 * Update colors each one from the gradient.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterController : LocalMonoBehaviour
{
    public Gradient gradientColor;
    public List<MeshRenderer> renders;

    private void Update()
    {
        foreach (var item in renders)
            item.material.color = gradientColor.Evaluate(Mathf.Lerp(0, 1, MiniGameManager.GetHealth));
    }

    public void Reload()
    {
        var objs = GameObject.FindGameObjectsWithTag("Water");
        renders = new List<MeshRenderer>();
        foreach (var item in objs)
            if (item.GetComponent<MeshRenderer>())
                renders.Add(item.GetComponent<MeshRenderer>());
    }
}
