/*
 * Builds a UI root on first use that survives scene loads, holding an orthographic camera, a
 * loading indicator, a tip label and an alert dialog. Named UI prefabs are loaded from Resources
 * under that root. Opened panels are cached by name and reused while they are alive: CloseUI only
 * hides a panel, while CloseUIAndClearUIBuffer drops its cache entry and destroys it. A tip hides
 * itself after 3 seconds through the shared TimerManager, and the alert runs its callback once
 * when its OK button is released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELROREL.Core.Manager
{
    public class UIManager : MonoBehaviour
    {
        private readonly Dictionary<string, GameObject> _buffer = new Dictionary<string, GameObject>();
        private GameObject _uiRootObject;
        private Transform _uiRoot;
        private Camera _uiCamera;
        private LoadIndicator _load;
        private UILabel _tips;
        private Timer _tipsTimer;
        private AlertDialog _alert;

        public Transform uiRoot
        {
            // Each accessor builds the root first, so callers can use it before any UI has been
            // opened.
            get { makeRoot(); return _uiRoot; }
        }

        public Camera uiCamera
        {
            get { makeRoot(); return _uiCamera; }
        }

        public GameObject OpenUI(string name)
        {
            GameObject go;
            // A cached panel that has since been destroyed compares equal to null under Unity's ==
            // operator, so it is loaded again instead of being reused.
            if (!_buffer.TryGetValue(name, out go) || go == null)
            {
                go = Instantiate(Resources.Load<GameObject>("UI/" + name));
                go.name = name;
                go.transform.parent = uiRoot;
                _buffer[name] = go;
            }
            go.SetActive(true);
            // Both newly loaded and reused panels are moved last among the root's children every
            // time they are opened.
            go.transform.SetAsLastSibling();
            return go;
        }

        public void CloseUI(GameObject ui)
        {
            ui.SetActive(false);
        }

        public void CloseUIAndClearUIBuffer(GameObject ui)
        {
            foreach (KeyValuePair<string, GameObject> pair in _buffer)
            {
                if (pair.Value == ui)
                {
                    _buffer.Remove(pair.Key);
                    // The loop stops at the first match, so the enumeration never goes on after
                    // the dictionary has changed.
                    break;
                }
            }
            Destroy(ui);
        }

        public LoadIndicator Load()
        {
            makeRoot();
            return _load;
        }

        public void Tips(string msg)
        {
            makeRoot();
            Debuger.Log("[Tips]: " + msg);
            _tips.text = msg;
            _tips.gameObject.SetActive(true);
            _tips.transform.SetAsLastSibling();
            // Stopping the previous tip's timer keeps it from hiding this newer tip early, so
            // every tip gets its full 3 seconds.
            if (_tipsTimer != null)
            {
                _tipsTimer.state = TimerStateType.Stop;
            }
            _tipsTimer = gbb.GetTimeManager.timerManager.Regist(t => _tips.gameObject.SetActive(false), 3f);
        }

        public AlertDialog Alert()
        {
            makeRoot();
            return _alert;
        }

        public static Vector3 WorldPositionToUIPosition(Vector3 worldPosition, Camera worldCamera)
        {
            // The world point is turned into viewport coordinates, its depth is dropped, and it is
            // mapped back through the UI camera. For example, a point at the world camera's screen
            // centre becomes viewport (0.5, 0.5), which maps to the UI camera's centre at depth 0.
            Vector3 viewport = worldCamera.WorldToViewportPoint(worldPosition);
            viewport.z = 0f;
            return gbb.GetUIManager.uiCamera.ViewportToWorldPoint(viewport);
        }

        /// <summary>
        /// Recurses through every descendant, so a whole subtree ends up on the given layer.
        /// </summary>
        public static void SetGameObjectLayer(Transform target, int layer)
        {
            target.gameObject.layer = layer;
            for (int i = 0; i < target.childCount; i++)
            {
                SetGameObjectLayer(target.GetChild(i), layer);
            }
        }

        private void makeRoot()
        {
            // The root is built only once; if it has been destroyed, it is rebuilt.
            if (_uiRootObject != null)
            {
                return;
            }
            // The cache is cleared before rebuilding, because the cached panels were parented
            // under the old root.
            _buffer.Clear();
            _uiRootObject = new GameObject("UIRoot");
            // Keeps the UI root and everything under it alive across scene loads.
            DontDestroyOnLoad(_uiRootObject);
            _uiRoot = _uiRootObject.transform;
            _uiCamera = makeChild("UICamera", _uiRoot).AddComponent<Camera>();
            _uiCamera.orthographic = true;

            GameObject load = makeChild("Load", _uiRoot);
            load.AddComponent<UILabel>().text = "Loading...";
            _load = load.AddComponent<LoadIndicator>();
            load.SetActive(false);

            _tips = makeChild("Tips", _uiRoot).AddComponent<UILabel>();
            _tips.gameObject.SetActive(false);

            GameObject alert = makeChild("Alert", _uiRoot);
            _alert = alert.AddComponent<AlertDialog>();
            _alert.lab_Message = alert.AddComponent<UILabel>();
            // The OK button is wired only once, here; AlertDialog.Show then only swaps the message
            // and the callback.
            UIEventListener.Get(makeChild("but_AlertOK", alert.transform)).onPress += _alert.onOKButtonPressHandler;
            // The loading indicator, the tip and the alert all start hidden until Show, Tips or
            // Alert().Show brings them up.
            alert.SetActive(false);
        }

        private static GameObject makeChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            return go;
        }
    }

    public class LoadIndicator : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    public class AlertDialog : MonoBehaviour
    {
        public UILabel lab_Message;
        private Action _callback;

        public void Show(string msg, Action callback)
        {
            lab_Message.text = msg;
            _callback = callback;
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Acts only on release (state false). The callback is cleared before it is invoked, so a
        /// callback that calls Show again keeps the new callback it set.
        /// </summary>
        public void onOKButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                gameObject.SetActive(false);
                Action callback = _callback;
                _callback = null;
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
