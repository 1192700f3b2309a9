// Stand-in for UnityEngine.GameObject (Unity is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformField;
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            objName = name;
            transformField = new Transform { gameObject = this };
            components.Add(transformField);
            EngineLoop.sceneObjects.Add(this);
        }

        public Transform transform => transformField;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformField; t != null; t = t.parentT)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // A Transform type (RectTransform) replaces the plain Transform; a behaviour gets Awake and OnEnable at once
        // when the object is active in the scene.
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transformField.Replace(type);
            var c = AddRaw(type);
            if (c is MonoBehaviour b) EngineLoop.Wake(b);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        // Depth first, on active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (var child in transformField.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            if (activeInHierarchy) Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!active) return;
            foreach (var c in components)
                if (c is T t) list.Add(t);
            foreach (var child in transformField.children) child.gameObject.Collect(list);
        }

        // OnEnable / OnDisable down the hierarchy; deactivating stops coroutines and Invokes.
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineLoop.ActiveChanged(this);
        }

        // To every MonoBehaviour of the object, disabled ones too.
        public void SendMessage(string methodName, object value)
        {
            // The message also goes to an inactive object, and nothing is logged when no behaviour
            // has the method, while Unity skips inactive objects and by default logs an error for
            // an unreceived message.
            object[] args = { value };
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                var m = Messages.Find(b.GetType(), methodName, 1) ?? Messages.Find(b.GetType(), methodName, 0);
                if (m != null) EngineLoop.Call(b, m, m.GetParameters().Length == 0 ? null : args);
            }
        }

        // The first active object in the scene with the tag.
        public static GameObject FindWithTag(string tag)
        {
            // An undefined tag just gives null here, while Unity throws for a tag that is not
            // defined.
            foreach (var go in EngineLoop.sceneObjects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
