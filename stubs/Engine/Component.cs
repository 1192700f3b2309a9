// Stand-in for UnityEngine.Component (Unity is not here): a part of a GameObject, made by AddComponent.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [field: NonSerialized] public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transformField;

        public string tag { set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>
        /// The options are ignored, so no error is logged when nothing receives the message, as
        /// Unity does with RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null);
    }
}
