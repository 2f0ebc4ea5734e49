/*
 * Draws a two-point line from this object to prevCube each frame. Set must be called first to
 * cache the transform and LineRenderer, and prevCube must be assigned before Update runs; Disable
 * stops both the line and the updates.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineRendererConnecter : MonoBehaviour 
{
    public Transform cube;
    public Transform prevCube;  
    public Transform connectionCube;
    public LineRenderer lineRenderer;

    public void Set(int vertex, float width, Material material)
    {
        cube = GetComponent<Transform>();
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.numPositions = vertex;
        lineRenderer.startWidth = lineRenderer.endWidth = width;
        lineRenderer.material = material;
    }

    public void Disable()
    {
        lineRenderer.enabled = false;
        // Disabling the component also stops Update, so a joint without a prevCube never draws.
        enabled = false;
    }

    private void Update()
    {
        lineRenderer.SetPosition(0, cube.position);
        lineRenderer.SetPosition(1, prevCube.position);
    }

    
}
