// Stand-in for UnityEngine.UI.Slider (Unity is not here): value kept between minValue and maxValue.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public RectTransform fillRect;
        float min, max = 1, val;

        public float minValue { get => min; set { min = value; this.value = val; } }
        public float maxValue { get => max; set { max = value; this.value = val; } }
        public float value { get => val; set => val = Mathf.Clamp(value, min, max); }
    }
}
