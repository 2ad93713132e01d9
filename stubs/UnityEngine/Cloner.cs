// Stand-in for Unity's engine (what Object.Instantiate does): part of the stand-in, not Unity's code.
// Clones a GameObject with its whole hierarchy and every component. Component fields are copied as Unity's
// serializer would: public or [SerializeField] fields of serializable types (primitives, strings, enums,
// engine structs, UnityEngine.Object references, [Serializable] classes/structs, arrays and lists of them);
// references to objects inside the cloned hierarchy point to their clones. Other fields keep the values
// the component's constructor gave them. Awake/OnEnable run once the whole clone is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Values of nested [Serializable] classes are copied only this many levels down from a
        /// component's fields, while Unity's serializer goes 10 levels deep.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null) return CloneAsset(original);
            GameObject source = go ?? comp.gameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject clone = CloneTree(source, map, made);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            t.localScale = source.transform.localScale;
            if (parent != null) t.SetParent(parent, false);
            if (setPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null)
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            Finish(map, made, clone);
            return go != null ? (Object)clone : map[comp];
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            Material m = original as Material;
            if (m != null) copy = new Material(m);
            else copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            ScriptableObject so = copy as ScriptableObject;
            if (so != null) Engine.Register(so);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_Constructing = true;
            made.Add(dst);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.hideFlags = src.hideFlags;
            dst.isStatic = src.isStatic;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform st = src.transform, dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;

            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = Engine.Create(c.GetType());
                copy.m_GameObject = dst;
                Behaviour b = copy as Behaviour;
                if (b != null) b.m_Enabled = ((Behaviour)c).m_Enabled;
                dst.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.gameObject.m_Destroyed) continue;
                GameObject childClone = CloneTree(child.gameObject, map, made);
                Engine.RemoveRoot(childClone);
                childClone.transform.m_Parent = dt;
                dt.m_Children.Add(childClone.transform);
            }
            return dst;
        }

        static void Finish(Dictionary<Object, Object> map, List<GameObject> made, GameObject root)
        {
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component src = pair.Key as Component;
                if (src == null || src is Transform) continue;
                CopyFields(src, pair.Value, src.GetType(), map, 0, true);
            }
            foreach (GameObject go in made)
            {
                go.m_Constructing = false;
                foreach (Component c in go.m_Components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) Engine.s_Behaviours.Add(mb);
                }
            }
            if (root.activeInHierarchy) Engine.Activate(root);
        }

        static bool IsEngineInternal(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth, bool isComponent)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineInternal(t)) break;
                bool engineType = t.Assembly == s_Engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    if (engineType)
                    {
                        f.SetValue(dst, Remap(f.GetValue(src), map));
                        continue;
                    }
                    if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!IsSerializable(f.FieldType, depth)) continue;
                    object value;
                    if (TryCloneValue(f.GetValue(src), f.FieldType, map, depth, out value)) f.SetValue(dst, value);
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped)) return mapped;
            if (value != null && IsList(value.GetType()))
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            Array a = value as Array;
            if (a != null)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    Object e = copy.GetValue(i) as Object;
                    if (e != null && map.TryGetValue(e, out mapped)) copy.SetValue(mapped, i);
                }
                return copy;
            }
            return value;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsSerializable(Type t, int depth)
        {
            // Decimal fields count as serializable and are copied to the clone, though Unity's
            // serializer does not serialize decimal.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && IsSerializable(t.GetElementType(), depth);
            if (t.Assembly == s_Engine) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && IsSerializable(e, depth); }
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return depth < MaxDepth && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool TryCloneValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (type == typeof(string)) { result = value ?? string.Empty; return true; }
            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                Object mapped;
                if (o != null && map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                Array src = value as Array;
                Array dst = Array.CreateInstance(e, src == null ? 0 : src.Length);
                for (int i = 0; i < dst.Length; i++)
                {
                    object v;
                    if (TryCloneValue(src.GetValue(i), e, map, depth + 1, out v)) dst.SetValue(v, i);
                }
                result = dst;
                return true;
            }
            if (IsList(type))
            {
                Type e = type.GetGenericArguments()[0];
                IList dst = (IList)Activator.CreateInstance(type);
                IList src = value as IList;
                if (src != null)
                    foreach (object item in src)
                    {
                        object v;
                        dst.Add(TryCloneValue(item, e, map, depth + 1, out v) ? v : null);
                    }
                result = dst;
                return true;
            }
            if (type.Assembly == s_Engine && type.IsValueType) return true;
            if (depth >= MaxDepth) return false;
            object copy = type.IsValueType ? Activator.CreateInstance(type) : New(type);
            if (copy == null) return false;
            if (value != null) CopyFields(value, copy, type, map, depth + 1, false);
            result = copy;
            return true;
        }

        static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }
    }
}
