// Stand-in for UnityEngine.UI.Slider (Unity is not here): value kept between 0 and maxValue.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public RectTransform fillRect;
        float max = 1, val;

        public float maxValue { get => max; set { max = value; this.value = val; } }
        public float value { get => val; set => val = Mathf.Clamp(value, 0, max); }
    }
}
