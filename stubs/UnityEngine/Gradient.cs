// Stand-in for Unity's UnityEngine.Gradient (outside engine code): colour and alpha keys, evaluated by linear blending.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        // Unity's new gradient runs from opaque white to opaque white.
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0F), new GradientColorKey(Color.white, 1F) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1F, 0F), new GradientAlphaKey(1F, 1F) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            var keys = (GradientColorKey[])colorKeys.Clone();
            var alphas = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
            Array.Sort(alphas, (p, q) => p.time.CompareTo(q.time));
            Color c = Blend(keys.Length, i => keys[i].time, i => keys[i].color, time, Color.white);
            float a = Blend(alphas.Length, i => alphas[i].time, i => new Color(0F, 0F, 0F, alphas[i].alpha), time, Color.white).a;
            c.a = a;
            return c;
        }

        // Before the first key or after the last one the end key holds; between two keys they blend linearly.
        private static Color Blend(int n, Func<int, float> timeAt, Func<int, Color> valueAt, float t, Color none)
        {
            if (n == 0) return none;
            if (t <= timeAt(0)) return valueAt(0);
            for (int i = 1; i < n; i++)
            {
                if (t <= timeAt(i))
                {
                    float span = timeAt(i) - timeAt(i - 1);
                    return Color.LerpUnclamped(valueAt(i - 1), valueAt(i), span > 0F ? (t - timeAt(i - 1)) / span : 1F);
                }
            }
            return valueAt(n - 1);
        }
    }
}
