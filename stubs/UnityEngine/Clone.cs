// Stand-in for Unity's Instantiate: copies a hierarchy with its serialized fields, re-pointing inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        private static readonly Dictionary<(Type, bool), FieldInfo[]> _fieldPlans = new Dictionary<(Type, bool), FieldInfo[]>();
        private static readonly Dictionary<Type, bool> _copyable = new Dictionary<Type, bool>();

        internal static Object instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            if (source == null)
            {
                Object copy = original is Material m ? new Material(m) : original.shallowCopy();
                copy._name = original._name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = cloneTree(source, map);
            clone._name = source._name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    copyFields(c, pair.Value, map);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)pair.Value)._enabled = b._enabled;
                    }
                }
            }
            Transform t = clone._transform;
            Vector3 worldPos = source._transform.position;
            Quaternion worldRot = source._transform.rotation;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
                if (worldSpace)
                {
                    t.position = worldPos;
                    t.rotation = worldRot;
                }
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            if (!isAsset(clone) && clone.activeInHierarchy)
            {
                activateTree(clone);
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source._name);
            clone._activeSelf = source._activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source._transform] = clone._transform;
            Transform st = source._transform;
            clone._transform.localPosition = st.localPosition;
            clone._transform.localRotation = st.localRotation;
            clone._transform.localScale = st.localScale;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = clone;
                clone._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st._children)
            {
                if (child._destroyed)
                {
                    continue;
                }
                GameObject childClone = cloneTree(child._gameObject, map);
                childClone._transform._parent = clone._transform;
                clone._transform._children.Add(childClone._transform);
            }
            return clone;
        }

        private static void copyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in fieldPlan(source.GetType()))
            {
                f.SetValue(target, copyValue(f.GetValue(source), f.FieldType, map, depth));
            }
        }

        private static object copyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return value;
            }
            if (type.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(type.GetElementType(), src == null ? 0 : src.Length);
                for (int i = 0; i < dst.Length; i++)
                {
                    dst.SetValue(copyValue(src.GetValue(i), type.GetElementType(), map, depth), i);
                }
                return dst;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList dst = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        dst.Add(copyValue(item, type.GetGenericArguments()[0], map, depth));
                    }
                }
                return dst;
            }
            // Plain-class nesting stops at this depth and the field comes out null; Unity's
            // serializer allows up to 10 levels.
            if (depth >= 7)
            {
                return null;
            }
            object copy = Activator.CreateInstance(value == null ? type : value.GetType(), true);
            if (value != null)
            {
                copyFields(value, copy, map, depth + 1);
            }
            return copy;
        }

        internal static FieldInfo[] fieldPlan(Type type)
        {
            bool engineType = !typeof(MonoBehaviour).IsAssignableFrom(type) && typeof(Component).IsAssignableFrom(type);
            if (_fieldPlans.TryGetValue((type, engineType), out FieldInfo[] plan))
            {
                return plan;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                    if (serialized && !f.IsInitOnly && !f.IsNotSerialized && copyable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            plan = list.ToArray();
            _fieldPlans[(type, engineType)] = plan;
            return plan;
        }

        internal static bool copyable(Type t)
        {
            if (_copyable.TryGetValue(t, out bool ok))
            {
                return ok;
            }
            _copyable[t] = false;
            // Any struct is copied whole, with all its fields; Unity serializes a custom struct
            // only if it is marked Serializable, and then only its serializable fields.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                ok = true;
            }
            else if (t.IsArray)
            {
                // Arrays of arrays pass here when the element type does; Unity does not serialize
                // jagged arrays or other nested containers.
                ok = t.GetArrayRank() == 1 && copyable(t.GetElementType());
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                // Likewise, List<List<T>> is copied here but skipped by Unity.
                ok = copyable(t.GetGenericArguments()[0]);
            }
            else
            {
                ok = t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                    && (t.Attributes & TypeAttributes.Serializable) != 0 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            }
            _copyable[t] = ok;
            return ok;
        }
    }
}
