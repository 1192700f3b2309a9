// Stand-in for UnityEngine.Gradient, GradientColorKey and GradientAlphaKey (Unity is not here): blend mode only.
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
        // Unity's default: opaque white.
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        /// <summary>
        /// Keeps the caller's arrays themselves, whereas Unity copies the keys into the gradient,
        /// so later edits to those arrays change this gradient.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Keys are in time order; before the first and after the last the end key holds.
        public Color Evaluate(float time)
        {
            Color c = Blend(colorKeys.Length, i => colorKeys[i].time, i => colorKeys[i].color, time);
            Color a = Blend(alphaKeys.Length, i => alphaKeys[i].time, i => new Color(0, 0, 0, alphaKeys[i].alpha), time);
            c.a = a.a;
            return c;
        }

        static Color Blend(int n, Func<int, float> t, Func<int, Color> c, float time)
        {
            int i = 0;
            while (i < n - 1 && t(i + 1) < time) i++;
            if (i == n - 1 || time <= t(i)) return c(i);
            return Color.Lerp(c(i), c(i + 1), Mathf.InverseLerp(t(i), t(i + 1), time));
        }
    }
}
