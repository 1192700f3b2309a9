// Stand-in for the post-processing effect settings (Unity is not here): they keep their values, nothing is drawn.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : ScriptableObject { }

    public class ColorGrading : PostProcessEffectSettings
    {
        public ColorParameter colorFilter = new ColorParameter { value = Color.white };
    }

    public class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public class ParameterOverride<T>
    {
        public T value;
        public void Override(T x) { value = x; }
    }

    public class ColorParameter : ParameterOverride<Color> { }

    public class FloatParameter : ParameterOverride<float> { }
}
