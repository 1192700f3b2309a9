// Stand-in for Unity's Instantiate copying (Unity is not here): clones a hierarchy by Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Cloner uses no numbered lines for comments; the two below mark where it copies differently
    /// from Unity's serializer.
    /// </summary>
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> plans = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = Build(source, map);
            root.objName = source.objName + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) Copy(c, pair.Value, map);
            if (parent != null)
            {
                root.transformField.parentT = parent;
                parent.children.Add(root.transformField);
                if (parent.gameObject.prefab) EngineLoop.SetPrefab(root, true);
            }
            else if (source.transformField.parentT != null)
            {
                root.transformField.localPos = source.transformField.position;
                root.transformField.localRot = source.transformField.rotation;
            }
            if (!root.prefab) EngineLoop.WakeTree(root);
            return map[original];
        }

        // The objects and components, fields not yet copied.
        static GameObject Build(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.objName) { tag = source.tag, layer = source.layer, active = source.active };
            var t = go.transformField.Replace(source.transformField.GetType());
            map[source] = go;
            map[source.transformField] = t;
            for (int i = 1; i < source.components.Count; i++)
                map[source.components[i]] = go.AddRaw(source.components[i].GetType());
            foreach (var child in source.transformField.children)
            {
                var c = Build(child.gameObject, map).transformField;
                c.parentT = t;
                t.children.Add(c);
            }
            return go;
        }

        static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Plan(from.GetType())) f.SetValue(to, Value(f.GetValue(from), map));
        }

        // Stub types: every instance field but [NonSerialized]; game types: the fields Unity serializes.
        static FieldInfo[] Plan(Type type)
        {
            if (plans.TryGetValue(type, out var plan)) return plan;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly == stubs || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))
                        list.Add(f);
                }
            return plans[type] = list.ToArray();
        }

        static bool Serialized(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }

        static bool Element(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == stubs && !typeof(Delegate).IsAssignableFrom(t)
            || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType;

        // References into the hierarchy go to the clones; arrays, lists and [Serializable] objects are copied deeply.
        static object Value(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null field stays null in the clone, while Unity's serializer gives a null
                // [Serializable] class field a new instance with default values.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case string _: case Delegate _: return v;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Value(a.GetValue(i), map), i);
                    return array;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Value(e, map));
                    return list;
            }
            // The copy keeps the value's runtime type, while Unity's serializer, without
            // SerializeReference, stores a derived object as the field's declared type.
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType && type.Assembly == stubs) return v;
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return v;
            var copy = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
            Copy(v, copy, map);
            return copy;
        }
    }
}
