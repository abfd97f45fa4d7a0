// Stand-in for Unity's Object and GameObject (fake null, components, activity, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _NextId;
        internal int _id = ++_NextId;
        internal bool _destroyed;
        internal string _name;

        public string name
        {
            get { return getName(); }
            set { setName(value); }
        }

        internal virtual string getName()
        {
            return _name;
        }

        internal virtual void setName(string value)
        {
            _name = value;
        }

        internal Object shallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy._id = ++_NextId;
            copy._destroyed = false;
            return copy;
        }

        public int GetInstanceID()
        {
            return _id;
        }

        public override string ToString()
        {
            return (_name ?? "") + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a._destroyed;
            bool bNull = (object)b == null || b._destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o._destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.instantiate(original, null, false, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Engine.destroyLater(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.destroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Unity only honours DontDestroyOnLoad on root objects and warns for a child. This
                // stub instead marks the root of whatever hierarchy the target belongs to.
                go.transform.root.gameObject._dontDestroy = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.liveObjects(typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(Engine.liveObjects(type)).ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.liveObjects(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _asset;
        internal bool _dontDestroy;
        private string _tag = "Untagged";

        /// <summary>
        /// In Unity, layer is a property that rejects values outside 0 to 31. Here it is a plain
        /// field with no range check.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            _name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Engine.register(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        /// <summary>
        /// Unity throws when a tag that is not defined is assigned, and CompareTag reports such a
        /// tag as an error. This stub stores any string and compares it as is.
        /// </summary>
        public string tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.activityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Engine.addComponent(this, type);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            collect(list, false, true);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            collect(list, true, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (t._gameObject.activeInHierarchy)
                {
                    T found = t._gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        private void collect<T>(List<T> list, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    list.Add(t);
                }
            }
            if (children)
            {
                foreach (Transform child in _transform._children)
                {
                    child._gameObject.collect(list, true, includeInactive);
                }
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.sendMessage(this, methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.sendMessage(this, methodName, value, true, options);
        }

    }
}
