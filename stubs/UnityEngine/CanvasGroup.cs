// Stand-in for Unity's UnityEngine.CanvasGroup (outside engine code): alpha, interactable and blocksRaycasts, kept as set.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
