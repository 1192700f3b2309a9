// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessProfile (Unity is not here).
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var s in settings) if (s is T t) return t;
            return null;
        }

        /// <summary>
        /// Adds duplicates; the package's AddSettings throws on them.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            var s = new T();
            settings.Add(s);
            return s;
        }
    }
}
