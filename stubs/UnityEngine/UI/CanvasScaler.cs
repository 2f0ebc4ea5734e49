// Stand-in for Unity's UnityEngine.UI.CanvasScaler (outside engine code): the scale a root canvas gets from the screen size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float scaleFactor = 1;
        public Vector2 referenceResolution = new Vector2(800, 600);
        [Range(0, 1)] public float matchWidthOrHeight;

        // ScaleWithScreenSize blends the width and height ratios in log space, weighted by matchWidthOrHeight.
        internal float ComputeScale()
        {
            if (uiScaleMode == ScaleMode.ConstantPixelSize) return scaleFactor;
            double logW = System.Math.Log2(Screen.width / referenceResolution.x);
            double logH = System.Math.Log2(Screen.height / referenceResolution.y);
            return (float)System.Math.Pow(2, logW + (logH - logW) * matchWidthOrHeight);
        }
    }
}
