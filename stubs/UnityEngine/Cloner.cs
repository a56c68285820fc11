// Stand-in for Unity's Instantiate and its serializer: copies a hierarchy and the serialized fields
// of its components (public or [SerializeField], not [NonSerialized]), pointing references into
// the copied hierarchy at the copies, and fills unset serialized arrays, lists and classes as
// Unity's loader does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Create(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> created = new List<GameObject>();
            bool wasBuilding = Engine.Building;
            Engine.Building = true;
            GameObject clone;
            try
            {
                int scene = parent != null ? parent.gameObject.sceneHandle : Engine.ActiveHandle;
                clone = CloneTree(source, scene, map, created);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (pos.HasValue)
                {
                    t.position = pos.Value;
                    t.rotation = rot.Value;
                }
                else if (parent == null || worldStays)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            finally
            {
                Engine.Building = wasBuilding;
            }
            if (!wasBuilding && clone.sceneHandle > 0)
            {
                Engine.AwakenScene(created);
            }
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject src, int scene, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(src.name, scene, src.transform.GetType());
            created.Add(go);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyPose(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Create(c.GetType());
                copy.owner = go;
                go.components.Add(copy);
                Engine.ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                if (!child.destroyed)
                {
                    CloneTree(child.gameObject, scene, map, created).transform.SetParent(go.transform, false);
                }
            }
            go.SetActive(src.activeSelf);
            return go;
        }

        private static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsLiteral && Marked(f) && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        /// <summary>
        /// Public or [SerializeField], and not [NonSerialized]: the fields Unity's serializer writes.
        /// </summary>
        internal static bool Marked(FieldInfo f) => !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && Serializable(t.GetElementType());
            }
            if (IsList(t))
            {
                Type e = t.GetGenericArguments()[0];
                return !IsCollection(e) && Serializable(e);
            }
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsCollection(Type t) => t.IsArray || IsList(t);

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map));
            }
        }

        private static object Copy(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return Default(type);
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Type e = type.GetElementType();
                Array copy = Array.CreateInstance(e, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(Copy(source.GetValue(i), e, map), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                Type e = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Copy(item, e, map));
                }
                return copy;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
            {
                return value;
            }
            // The copy keeps the value's runtime type, so a subclass instance stays a subclass;
            // Unity's serializer rebuilds a plain serialized class as the field's declared type
            // and drops subclass-only fields.
            object clone = Create(value.GetType());
            CopyFields(value, clone, map);
            return clone;
        }

        private static object Default(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (!type.IsValueType && !typeof(Object).IsAssignableFrom(type))
            {
                object created = Create(type);
                Normalize(created);
                return created;
            }
            return null;
        }

        internal static void Normalize(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) == null)
                {
                    f.SetValue(target, Default(f.FieldType));
                }
            }
        }
    }
}
