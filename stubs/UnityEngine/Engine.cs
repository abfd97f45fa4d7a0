// Stand-in for Unity's player loop: the host-facing Engine (frames, scenes, assets) and the lifecycle by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal const int AWAKE = 0, ONENABLE = 1, ONDISABLE = 2, START = 3, UPDATE = 4, FIXEDUPDATE = 5, ONGUI = 6, ONDESTROY = 7;
        private static readonly string[] _MessageNames = { "Awake", "OnEnable", "OnDisable", "Start", "Update", "FixedUpdate", "OnGUI", "OnDestroy" };

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> _pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Delayed> _delayed = new List<Delayed>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<Type, TypeCalls> _typeCalls = new Dictionary<Type, TypeCalls>();
        private static readonly Dictionary<(Type, string, bool), (MethodInfo, bool, int)> _messages = new Dictionary<(Type, string, bool), (MethodInfo, bool, int)>();
        private static string _pendingScene;
        private static double _fixedAccumulator;

        public static List<string> GuiLabels { get; } = new List<string>();

        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                for (int i = 0; i < _objects.Count; i++)
                {
                    if (!_objects[i]._destroyed && !isAsset(_objects[i]))
                    {
                        list.Add(_objects[i]);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Has no Unity counterpart: it sends OnDisable and OnDestroy through every undestroyed
        /// tree and marks every object destroyed. It then resets the engine's lists and the statics
        /// of the other stubs named below, so the next run starts from nothing.
        /// </summary>
        public static void Reset()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in _objects)
            {
                if (!go._destroyed && go._transform._parent == null)
                {
                    roots.Add(go);
                }
            }
            destroyTrees(roots);
            foreach (GameObject go in _objects.ToArray())
            {
                markDestroyed(go);
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _pendingDestroys.Clear();
            _delayed.Clear();
            _scenes.Clear();
            _pendingScene = null;
            _fixedAccumulator = 0;
            SceneManager._activeName = "";
            Resources.reset();
            NavMesh.ClearAreas();
            Input.SetTouches();
            GuiLabels.Clear();
            AudioSource.History.Clear();
            Social.reset();
            AudioListener.volume = 1f;
            QualitySettings.SetQualityLevel(1);
            Time.reset();
        }

        /// <summary>
        /// Unlike Unity's self-driven loop, a frame runs only when the host calls Step, and
        /// deltaTime is its length. Start runs both before the fixed steps and before Update, so
        /// behaviours created in FixedUpdate still start this frame.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            // What the host did between frames (a typed command) ends as if inside the last frame.
            endOfFrame();
            Time.beginFrame(deltaTime);
            startPass();
            _fixedAccumulator += Time._deltaTime;
            float fixedStep = Time.fixedDeltaTime;
            while (fixedStep > 0f && _fixedAccumulator >= fixedStep - 1e-7)
            {
                _fixedAccumulator -= fixedStep;
                Time._inFixedStep = true;
                runPhase(FIXEDUPDATE);
                Physics.Simulate(fixedStep);
                Time._inFixedStep = false;
            }
            startPass();
            runPhase(UPDATE);
            runCoroutines();
            runDelayed();
            // Unity calls OnGUI several times per frame, once per GUI event, but here it runs once
            // per frame. It runs right after the clear, so GuiLabels holds only what this frame's
            // OnGUI added.
            GuiLabels.Clear();
            runPhase(ONGUI);
            endOfFrame();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            double end = Time._unscaledTime + seconds - 1e-6;
            while (Time._unscaledTime < end)
            {
                Step(deltaTime);
            }
        }

        /// <summary>
        /// Unity keeps prefabs in its asset database, but here an asset is a GameObject flagged
        /// _asset. It and its descendants get no lifecycle calls and are left out of SceneObjects
        /// and object searches, and asset roots are not unloaded by scene loads.
        /// </summary>
        public static GameObject NewAsset(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            go._asset = true;
            if (parent != null)
            {
                go._transform.SetParent(parent, false);
            }
            return go;
        }

        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        internal static void loadScene(string name)
        {
            _pendingScene = name;
        }

        internal static void register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static bool isAsset(GameObject go)
        {
            for (Transform t = go._transform; t != null; t = t._parent)
            {
                if (t._gameObject._asset)
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool isLive(GameObject go)
        {
            return !go._destroyed && go.activeInHierarchy && !isAsset(go);
        }

        internal static IEnumerable<Object> liveObjects(Type type)
        {
            List<Object> list = new List<Object>();
            bool wantObjects = type.IsAssignableFrom(typeof(GameObject));
            for (int i = 0; i < _objects.Count; i++)
            {
                GameObject go = _objects[i];
                if (!isLive(go))
                {
                    continue;
                }
                if (wantObjects)
                {
                    list.Add(go);
                }
                List<Component> comps = go._components;
                for (int j = 0; j < comps.Count; j++)
                {
                    if (!comps[j]._destroyed && type.IsInstanceOfType(comps[j]))
                    {
                        list.Add(comps[j]);
                    }
                }
            }
            return list;
        }

        // ---- components and activity ----

        internal static Component addComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a concrete Component type");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (addable(req.m_Type0) && go.GetComponent(req.m_Type0) == null)
                {
                    addComponent(go, req.m_Type0);
                }
            }
            if (type == typeof(Transform))
            {
                return go._transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            go._components.Add(c);
            if (c is MonoBehaviour mb && !isAsset(go) && go.activeInHierarchy)
            {
                awaken(mb);
            }
            return c;
        }

        // Unity's Collider is abstract: a required or placeholder Collider is left to the prefab's author.
        internal static bool addable(Type t)
        {
            return !t.IsAbstract && t != typeof(Collider);
        }

        internal static void activityChanged(GameObject go, bool wasActive)
        {
            if (go._destroyed || isAsset(go))
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                activateTree(go);
            }
            else if (!now && wasActive)
            {
                deactivateTree(go, true);
            }
        }

        internal static void activateTree(GameObject go)
        {
            if (!go._activeSelf || go._destroyed)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    if (!mb._awoken)
                    {
                        awaken(mb);
                    }
                    else if (mb._enabled && !mb._onEnabled && go.activeInHierarchy)
                    {
                        mb._onEnabled = true;
                        call(mb, ONENABLE);
                    }
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                activateTree(child._gameObject);
            }
        }

        private static void deactivateTree(GameObject go, bool first)
        {
            if ((!first && !go._activeSelf) || go._destroyed)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._onEnabled)
                {
                    mb._onEnabled = false;
                    call(mb, ONDISABLE);
                    stopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                deactivateTree(child._gameObject, false);
            }
        }

        internal static void enabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb._awoken && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                if (mb._enabled && !mb._onEnabled)
                {
                    mb._onEnabled = true;
                    call(mb, ONENABLE);
                }
                else if (!mb._enabled && mb._onEnabled)
                {
                    mb._onEnabled = false;
                    call(mb, ONDISABLE);
                }
            }
        }

        private static void awaken(MonoBehaviour mb)
        {
            if (mb._awoken || mb._destroyed)
            {
                return;
            }
            mb._awoken = true;
            mb._calls = callsFor(mb);
            _behaviours.Add(mb);
            call(mb, AWAKE);
            if (mb._enabled && !mb._destroyed && !mb._onEnabled && mb._gameObject.activeInHierarchy)
            {
                mb._onEnabled = true;
                call(mb, ONENABLE);
            }
        }

        // ---- lifecycle calls ----

        internal sealed class TypeCalls
        {
            public MethodInfo[] methods = new MethodInfo[_MessageNames.Length];
            public bool[] serverOnly = new bool[_MessageNames.Length];
        }

        internal sealed class Callbacks
        {
            public TypeCalls type;
            public Action[] actions = new Action[_MessageNames.Length];
        }

        private static Callbacks callsFor(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            if (!_typeCalls.TryGetValue(type, out TypeCalls tc))
            {
                tc = new TypeCalls();
                for (int i = 0; i < _MessageNames.Length; i++)
                {
                    tc.methods[i] = findMethod(type, _MessageNames[i], false);
                    tc.serverOnly[i] = tc.methods[i] != null && isServerOnly(tc.methods[i]);
                }
                _typeCalls[type] = tc;
            }
            Callbacks calls = new Callbacks { type = tc };
            for (int i = 0; i < tc.methods.Length; i++)
            {
                MethodInfo m = tc.methods[i];
                if (m == null)
                {
                    continue;
                }
                if (m.ReturnType == typeof(void))
                {
                    calls.actions[i] = (Action)m.CreateDelegate(typeof(Action), mb);
                }
                else
                {
                    calls.actions[i] = () =>
                    {
                        if (m.Invoke(mb, null) is IEnumerator routine)
                        {
                            mb.StartCoroutine(routine);
                        }
                    };
                }
            }
            return calls;
        }

        private static MethodInfo findMethod(Type type, string name, bool withArg)
        {
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0))
                    {
                        return m;
                    }
                    if (fallback == null && n <= 1)
                    {
                        fallback = m;
                    }
                }
                if (fallback != null)
                {
                    return fallback;
                }
            }
            return null;
        }

        private static bool isServerOnly(MethodInfo m)
        {
            foreach (object a in m.GetCustomAttributes(true))
            {
                if (a.GetType().Name == "ServerCallbackAttribute")
                {
                    return true;
                }
            }
            return false;
        }

        private static void call(MonoBehaviour mb, int index)
        {
            Action a = mb._calls?.actions[index];
            if (a == null || (mb._calls.type.serverOnly[index] && !Networking.NetworkServer.active))
            {
                return;
            }
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void sendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb._destroyed)
                {
                    continue;
                }
                (Type, string, bool) key = (mb.GetType(), name, hasValue);
                if (!_messages.TryGetValue(key, out (MethodInfo, bool, int) found))
                {
                    MethodInfo mi = findMethod(key.Item1, name, hasValue);
                    found = (mi, mi != null && isServerOnly(mi), mi == null ? 0 : mi.GetParameters().Length);
                    _messages[key] = found;
                }
                if (found.Item1 == null)
                {
                    continue;
                }
                received = true;
                if (found.Item2 && !Networking.NetworkServer.active)
                {
                    continue;
                }
                try
                {
                    found.Item1.Invoke(mb, found.Item3 == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        // ---- frame phases ----

        private static void startPass()
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._started && !mb._destroyed && mb._enabled && mb._gameObject.activeInHierarchy)
                {
                    mb._started = true;
                    call(mb, START);
                }
            }
        }

        private static void runPhase(int index)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && !mb._destroyed && mb._enabled && mb._calls.actions[index] != null && mb._gameObject.activeInHierarchy)
                {
                    call(mb, index);
                }
            }
        }

        // ---- coroutines and delayed calls ----

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner._destroyed || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { _owner = owner };
            co._stack.Push(routine);
            _coroutines.Add(co);
            advance(co);
            return co;
        }

        internal static void stopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (co._owner == (object)owner && (routine == null || co._stack.Contains(routine)))
                {
                    co._done = true;
                }
            }
        }

        private static void advance(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co._done = true;
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        co._done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                // Unity resumes WaitForEndOfFrame later in the same frame and WaitForFixedUpdate
                // after the next FixedUpdate. Here any other yielded value resumes in the next
                // frame's coroutine pass after Update, and a WaitForSeconds also waits at least
                // until then.
                co._resumeFrame = Time.frameCount + 1;
                co._wakeTime = y is WaitForSeconds w ? Time._time + w._seconds : 0;
                co._waitFor = y as Coroutine;
                return;
            }
        }

        private static void runCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (!co._done && (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy))
                {
                    co._done = true;
                }
                if (co._done || Time.frameCount < co._resumeFrame || Time._time < co._wakeTime || (co._waitFor != null && !co._waitFor._done))
                {
                    continue;
                }
                co._waitFor = null;
                advance(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        private sealed class Delayed
        {
            public Component owner;
            public double time;
            public Action action;
        }

        internal static void schedule(Component owner, float delay, Action action)
        {
            _delayed.Add(new Delayed { owner = owner, time = Time._time + delay, action = action });
        }

        private static void runDelayed()
        {
            foreach (Delayed d in _delayed.ToArray())
            {
                if (d.owner._destroyed)
                {
                    _delayed.Remove(d);
                }
                else if (Time._time >= d.time && d.owner._gameObject.activeInHierarchy)
                {
                    _delayed.Remove(d);
                    try
                    {
                        d.action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // ---- destruction and scenes ----

        internal static void destroyLater(Object obj, float delay)
        {
            if ((object)obj != null && !obj._destroyed)
            {
                _pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time._time + delay));
            }
        }

        internal static void destroyNow(Object obj)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                destroyTrees(new List<GameObject> { go });
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    farewell(mb);
                }
                c._destroyed = true;
                c._gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void farewell(MonoBehaviour mb)
        {
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                call(mb, ONDISABLE);
            }
            if (mb._awoken)
            {
                call(mb, ONDESTROY);
            }
            stopCoroutines(mb, null);
        }

        private static void destroyTrees(List<GameObject> roots)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                collectTree(root, all);
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed)
                    {
                        farewell(mb);
                    }
                }
            }
            foreach (GameObject root in roots)
            {
                if (root._transform._parent != null)
                {
                    root._transform._parent._children.Remove(root._transform);
                    root._transform._parent = null;
                }
            }
            foreach (GameObject go in all)
            {
                markDestroyed(go);
            }
        }

        private static void collectTree(GameObject go, List<GameObject> into)
        {
            if (go._destroyed || into.Contains(go))
            {
                return;
            }
            into.Add(go);
            foreach (Transform child in go._transform._children)
            {
                collectTree(child._gameObject, into);
            }
        }

        private static void markDestroyed(GameObject go)
        {
            go._destroyed = true;
            foreach (Component c in go._components)
            {
                c._destroyed = true;
            }
            foreach (Transform child in go._transform._children)
            {
                markDestroyed(child._gameObject);
            }
        }

        private static void endOfFrame()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = _pendingDestroys.Count - 1; i >= 0; i--)
                {
                    if (_pendingDestroys[i].Value <= Time._time || _pendingDestroys[i].Key._destroyed)
                    {
                        due.Insert(0, _pendingDestroys[i].Key);
                        _pendingDestroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object o in due)
                {
                    destroyNow(o);
                }
            }
            if (_pendingScene != null)
            {
                string name = _pendingScene;
                _pendingScene = null;
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in _objects)
                {
                    if (!go._destroyed && go._transform._parent == null && !go._dontDestroy && !go._asset)
                    {
                        roots.Add(go);
                    }
                }
                // Unity refuses an unknown scene and keeps the current one, but here the current
                // scene is unloaded and the name made active even when no builder is registered.
                destroyTrees(roots);
                NavMesh.ClearAreas();
                SceneManager._activeName = name;
                if (_scenes.TryGetValue(name, out Action build))
                {
                    build();
                }
                else
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
                }
            }
            _objects.RemoveAll(o => o._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }
    }
}
