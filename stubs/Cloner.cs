// Stand-in for the Unity engine (UnityEngine): Instantiate's copy of a hierarchy and its fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Clone(GameObject original, Transform parent = null, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>();
            var pairs = new List<(Component, Component)>();
            Engine.suspendActivation++;
            GameObject clone;
            try
            {
                clone = CloneObject(original, map, pairs);
                clone.name = original.name + "(Clone)";
                foreach (var (from, to) in pairs)
                {
                    CopyFields(from, to, map);
                    if (from is Behaviour behaviour) ((Behaviour)to).enabled = behaviour.enabled;
                }
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally
            {
                Engine.suspendActivation--;
            }
            if (Engine.IsLive(clone) && clone.activeInHierarchy) Engine.ActivateHierarchy(clone);
            return clone;
        }

        static GameObject CloneObject(GameObject original, Dictionary<UnityEngine.Object, UnityEngine.Object> map, List<(Component, Component)> pairs)
        {
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            clone.active = original.active;
            map[original] = clone;
            Transform from = original.transform;
            if (from is RectTransform rect)
            {
                RectTransform rt = clone.AddComponent<RectTransform>();
                rt.sizeDelta = rect.sizeDelta;
            }
            Transform to = clone.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            map[from] = to;
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                Component copy = clone.AddComponent(component.GetType());
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (Transform child in from.children)
            {
                GameObject childClone = CloneObject(child.gameObject, map, pairs);
                childClone.transform.parentTransform = to;
                to.children.Add(childClone.transform);
            }
            return clone;
        }

        public static UnityEngine.Object CloneAsset(UnityEngine.Object original)
        {
            // Unlike Unity's Instantiate, nothing here gives the copy the original's name with
            // (Clone) added.
            var copy = (UnityEngine.Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<UnityEngine.Object, UnityEngine.Object>());
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields of the game's types,
        /// every field of the engine's own components.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Behaviour)
                && type != typeof(UnityEngine.Object) && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo field in type.GetFields(Fields))
                {
                    if (!engineType && !Serialized(field)) continue;
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    object value = field.GetValue(from);
                    if (!engineType || value is UnityEngine.Object || value is IList || field.FieldType.IsValueType || value is string)
                    {
                        field.SetValue(to, Copy(value, map));
                    }
                }
            }
        }

        static bool Serialized(FieldInfo field)
        {
            if (field.IsNotSerialized || field.IsInitOnly || (field.FieldType.IsArray && field.FieldType.GetArrayRank() > 1)) return false;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        static object Copy(object value, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case UnityEngine.Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    // Any IList type is copied here through its parameterless constructor, while
                    // Unity serializes only arrays and List<T> and so leaves other list types out
                    // of the copy.
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) listCopy.Add(Copy(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            // A reference to an instance of a class without [Serializable] is shared with the
            // clone here; Unity does not serialize such a field, so its clone keeps whatever its
            // own initializer gives.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }

        /// <summary>
        /// As in Unity, a public field of a [Serializable] class, array or list type is never null.
        /// </summary>
        public static void FillSerializable(object target)
        {
            if (target.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(target) != null || field.IsInitOnly) continue;
                Type type = field.FieldType;
                if (type.IsArray && type.GetArrayRank() == 1)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
                else if (!typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsClass && type != typeof(string)
                    && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(type);
                    FillSerializable(value);
                    field.SetValue(target, value);
                }
            }
        }
    }
}
