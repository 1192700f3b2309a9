// Stand-in for UnityEngine.Object (Unity is not here): a destroyed object compares equal to null.
using System;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string objName;
        [NonSerialized] internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.objName : objName; }
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        // Clones the whole hierarchy of a GameObject or a component's GameObject into the active scene.
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.pendingDestroy.Add(obj);
        }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);
    }
}
