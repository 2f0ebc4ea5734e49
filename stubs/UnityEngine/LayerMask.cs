// Stand-in for Unity's UnityEngine.LayerMask (outside engine code): a layer bit mask and a fixed table of layer names (Unity's built-in layers plus the ones the game names).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_names = new string[32];

        static LayerMask()
        {
            s_names[0] = "Default";
            s_names[1] = "TransparentFX";
            s_names[2] = "Ignore Raycast";
            s_names[4] = "Water";
            s_names[5] = "UI";
            s_names[8] = "Skeleton";
            s_names[9] = "Cenario";
            s_names[10] = "Bezier";
            s_names[11] = "Over";
        }

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        /// <summary>The layer's index, or -1 for a name not in the table.</summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
