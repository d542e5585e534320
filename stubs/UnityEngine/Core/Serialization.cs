// Stand-in for the Unity engine: what Unity's serializer does for Instantiate and for new components' defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Copies objects the way Unity's serializer does for Instantiate. CloneTree first builds every
    /// GameObject and empty component and records each in a reference map. CopyFields then fills
    /// each component, so TryCopy can point hierarchy references at the clones. New builds
    /// instances without running messages.
    /// </summary>
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Clones a GameObject (or a component's GameObject) with its children and components. Every field is copied;
        /// lists, arrays, [Serializable] classes and UnityEvents are copied deep; references into the hierarchy point at the
        /// clones; other objects a field holds (dictionaries, coroutines, delegates) are not copied. The clone goes into
        /// the active scene, then gets Awake/OnEnable if active in the hierarchy.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // An Object that is neither a GameObject nor a component is copied shallow, so it
                // shares its lists and arrays with the original. Unity's Instantiate serializes
                // them into new ones.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray().Where(p => p.Key is Component))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            clone.ActiveChanged(false);
            return (Object)map[original];
        }

        /// <summary>Gives null serialized fields (public or [SerializeField]) the empty value the inspector shows.</summary>
        internal static void FillDefaults(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()).Where(f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                if (t == typeof(string))
                {
                    f.SetValue(obj, string.Empty);
                }
                else if (t.IsArray)
                {
                    f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (IsList(t) || IsSerializableClass(t) && depth < 10)
                {
                    object value = New(t);
                    f.SetValue(obj, value);
                    FillDefaults(value, depth + 1);
                }
            }
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType(), false) { isActive = source.isActive };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                go.transform.Attach(CloneTree(child.gameObject, map).transform);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                if (TryCopy(f.GetValue(source), map, out object copy))
                {
                    f.SetValue(target, copy);
                }
            }
        }

        private static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType || map.TryGetValue(value, out copy) || value is Object)
            {
                copy ??= value;
                return true;
            }
            Type t = value.GetType();
            if (value is UnityEventBase e)
            {
                UnityEventBase events = (UnityEventBase)New(t);
                events.persistent.AddRange(e.persistent.Select(d => d.Target is Object o && map.TryGetValue(o, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d));
                copy = events;
            }
            else if (value is Array array && array.Rank == 1)
            {
                Array items = (Array)array.Clone();
                map[value] = items;
                for (int i = 0; i < items.Length; i++)
                {
                    items.SetValue(CopyItem(array.GetValue(i), map), i);
                }
                copy = items;
            }
            else if (IsList(t))
            {
                IList items = (IList)New(t);
                map[value] = items;
                foreach (object item in (IList)value)
                {
                    items.Add(CopyItem(item, map));
                }
                copy = items;
            }
            else if (IsSerializableClass(t))
            {
                copy = New(t);
                map[value] = copy;
                CopyFields(value, copy, map);
            }
            else
            {
                return false;
            }
            map[value] = copy;
            return true;
        }

        private static object CopyItem(object item, Dictionary<object, object> map) => TryCopy(item, map, out object copy) ? copy : item;

        /// <summary>Instance fields from the type down to UnityEngine.Object, without [NonSerialized] ones.</summary>
        private static FieldInfo[] Fields(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] found))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute))));
                }
                fields[type] = found = list.ToArray();
            }
            return found;
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? string.Empty).StartsWith("System");
        }

        private static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true)
            : RuntimeHelpers.GetUninitializedObject(t);
    }
}
