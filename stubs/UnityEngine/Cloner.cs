// Stand-in for Unity's serializer as Instantiate and AddComponent use it: serialized fields
// (public or [SerializeField]) are copied, references into the cloned hierarchy remapped, and no
// serialized string, array, List or [Serializable] field is left null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(Engine.Flags | BindingFlags.DeclaredOnly).Where(x =>
                    !x.IsInitOnly && !x.IsDefined(typeof(NonSerializedAttribute)) && (x.IsPublic || x.IsDefined(typeof(SerializeField))) && Serializable(x.FieldType)));
            return cache[type] = list.ToArray();
        }

        internal static bool IsPlainClass(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool Serializable(Type t)
        {
            // Arrays of arrays and lists of lists pass this check here, though Unity does not
            // serialize nested containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || IsPlainClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false));
        }

        internal static void FillEmpty(object obj, int depth = 0)
        {
            // Nesting stops after depth 7 in this stub, both here and in Copy, whereas Unity's
            // serializer allows 10 levels.
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) { if (IsPlainClass(f.FieldType)) FillEmpty(f.GetValue(obj), depth + 1); continue; }
                object v = Empty(f.FieldType, depth);
                if (v != null) f.SetValue(obj, v);
            }
        }

        static object Empty(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (IsPlainClass(t) && depth < 7) { object o = Activator.CreateInstance(t, true); FillEmpty(o, depth + 1); return o; }
            return null;
        }

        internal static object Copy(object v, Dictionary<Object, Object> map, int depth = 0)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map != null && map.TryGetValue(o, out Object m) ? m : o;
            if (t.IsArray)
            {
                var src = (Array)v;
                Array a = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) a.SetValue(Copy(src.GetValue(i), map, depth), i);
                return a;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) l.Add(Copy(x, map, depth));
                return l;
            }
            if (IsPlainClass(t) && depth < 7)
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }
    }

    internal static class Cloner
    {
        internal static bool Cloning;

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool outer = Cloning;
            Cloning = true;
            GameObject copy;
            try
            {
                copy = Make(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
                    else if (pair.Key is Transform t) CopyTransform(t, (Transform)pair.Value);
                copy.name = src.name + "(Clone)";
                if (parent) copy.transform.SetParent(parent, false);
            }
            finally { Cloning = outer; }
            if (!outer) Engine.AwakeTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static void CopyTransform(Transform a, Transform b)
        {
            b.localPosition = a.localPosition; b.localRotation = a.localRotation; b.localScale = a.localScale;
            // Only anchoredPosition and sizeDelta are copied for a RectTransform, whereas Unity
            // also copies its anchors and pivot.
            if (a is RectTransform ra && b is RectTransform rb) { rb.anchoredPosition = ra.anchoredPosition; rb.sizeDelta = ra.sizeDelta; }
        }

        static GameObject Make(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component n;
                if (c is Transform)
                {
                    n = go.transform;
                }
                else
                {
                    n = go.AddComponent(c.GetType());
                    if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                }
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = Make(child.gameObject, map);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }
    }
}
