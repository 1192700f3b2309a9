// Stand-in for Unity's message lookup (Unity is not here): a script's message methods, private ones too, by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        internal int order;   // [DefaultExecutionOrder]
        internal MethodInfo awake, onEnable, start, update, fixedUpdate, onDisable, onRenderImage;

        static readonly Dictionary<Type, Messages> scripts = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static Messages Of(Type type)
        {
            if (scripts.TryGetValue(type, out var m)) return m;
            m = new Messages
            {
                order = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0,
                awake = Find(type, "Awake", 0), onEnable = Find(type, "OnEnable", 0), start = Find(type, "Start", 0),
                update = Find(type, "Update", 0), fixedUpdate = Find(type, "FixedUpdate", 0),
                onDisable = Find(type, "OnDisable", 0), onRenderImage = Find(type, "OnRenderImage", 2),
            };
            scripts[type] = m;
            return m;
        }

        // The most derived instance method with the name and parameter count, up to MonoBehaviour.
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            methods[key] = found;
            return found;
        }
    }
}
