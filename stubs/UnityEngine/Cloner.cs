// Part of the stand-in for the Unity engine: Instantiate, copying serialized fields and pointing references inside the copy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 7;

        internal static Object Clone(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Component component = original as Component;
            GameObject go = component != null ? component.gameObject : original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            if (go == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<Component> sources = new List<Component>();
            GameObject clone = CloneTree(go, null, map, sources);
            clone.name = go.name + "(Clone)";
            foreach (Component c in sources)
            {
                CopyFields(c, map[c], map, 0);
            }
            foreach (Component c in sources)
            {
                Engine.ComponentAdded((Component)map[c]);
            }
            return component != null ? map[component] : clone;
        }

        static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject g = new GameObject(source.name);
            g.layer = source.layer;
            g.tag = source.tag;
            g.m_ActiveSelf = source.m_ActiveSelf;
            Transform from = source.transform;
            Transform to = g.transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            if (parent != null)
            {
                to.m_Parent = parent.transform;
                parent.transform.m_Children.Add(to);
            }
            map[source] = g;
            map[from] = to;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    map[c] = Engine.CreateComponent(g, c.GetType());
                    sources.Add(c);
                }
            }
            foreach (Transform child in from.m_Children)
            {
                CloneTree(child.m_GameObject, g, map, sources);
            }
            return g;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f, t))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
                    }
                }
            }
            Behaviour b = source as Behaviour;
            if (b != null)
            {
                ((Behaviour)target).m_Enabled = b.m_Enabled;
            }
        }

        // Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized], of a type it can keep.
        // The stand-in's own components keep all their state.
        static bool IsSerialized(FieldInfo f, Type declaringType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (declaringType.Namespace == "UnityEngine")
            {
                return true;
            }
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true);
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType)
            {
                return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], false);
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, whereas Unity's serializer, which keeps no null
            // for a plain serializable class, gives the copy a new instance.
            if (value == null || value is string || type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Array)
            {
                Array source = (Array)value;
                Type element = type.IsArray ? type.GetElementType() : value.GetType().GetElementType();
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), element, map, depth), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, element, map, depth));
                }
                return copy;
            }
            if ((type.IsValueType && type.Namespace == "UnityEngine") || !IsSerializable(type, false))
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object result = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}
