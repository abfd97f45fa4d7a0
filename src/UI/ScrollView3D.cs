/*
 * Shows a horizontal 3D carousel of car models. Reset rebuilds the items: slot 0 is a dice prefab,
 * then owned cars, then not-owned cars drawn with the decoloration shader, each stripped of
 * physics and effects and spaced width apart under group. Each frame, Update picks the item
 * nearest the centre from group's x, spins the dice and owned cars, moves group by touch drag with
 * inertia and rebound at both ends, and eases the selected item toward scale. The selected item
 * leaves group for this transform's origin and a top layer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Player;
using ELROREL.Core;
using ELROREL.Core.Manager;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/ScrollView")]
    public class ScrollView3D : MonoBehaviour
    {
        #region constants
        /// <summary>
        /// Snap distance for rebound and scale easing: once within 0.02 of the target, the exact
        /// value is set.
        /// </summary>
        public const float THRESHOLD = 0.02f;
        public const float DRAG_THRESHOLD = 1;
        #endregion
        #region private properties
        private GameObject _myGameObject;
        private Transform _myTransform;
        private Controller[] _list;
        private int[] _ownedCarIDs;
        private int[] _notOwnedCarIDs;
        /// <summary>
        /// Equals the owned car count. Because slot 0 is the dice, indices 0 through this value are
        /// the dice and owned cars, and higher indices are not owned.
        /// </summary>
        private int _ownedBoundaryIndex;
        private Touch _touch;
        private bool _isTouchMove;
        private bool _isRebound;
        private Vector3 _lastScreenPosition;
        private Vector3 _currentScreenPosition;
        private float _deltaScreenPosition;
        /// <summary>
        /// The x of the last item in group's parent space: group x plus the first-to-last span. A
        /// value below 0 means the last item has passed left of centre.
        /// </summary>
        private float _groupTailPosition;
        private float _groupTotalWidth;
        private float _worldLeftBoundary;
        private float _worldRightBoundary;
        private float _screenToWorld;
        private Vector3 _rotateStep;
        private int _currentSelectId;
        private float _halfWidth;
        private float _groupSelectTotalLength;
        #endregion

        #region public properties
        public GameObject myGameObject { get { return _myGameObject;} }
        public Transform myTransform { get { return _myTransform; } }
        public Camera viewCamera;
        public Transform group;
        public AudioClip soundChangeSelect;
        /// <summary>
        /// 每个Item间隔
        /// </summary>
        public float width;
        public float rotateSpeed;
        public float smoothDrag;
        public float smoothRebound;
        public float smoothScale;
        public Vector3 scale;
        /// <summary>
        /// Receives the selected car ID, which is -1 for the dice slot, and whether the slot counts
        /// as owned, which is true for the dice.
        /// </summary>
        public Action<int, bool> onChangeSelectIdHandler;
        #endregion

        #region unity events
        private void Awake()
        {
            _myGameObject = gameObject;
            _myTransform = GetComponent<Transform>();
            _worldLeftBoundary = viewCamera.ScreenToWorldPoint(Vector3.zero).x;
            _worldRightBoundary = -_worldLeftBoundary;
            // Visible world width divided by the larger screen side. For example, edges at -5 and
            // 5 on a 1920x1080 screen give 10 / 1920, about 0.0052 world units per pixel.
            _screenToWorld = (_worldRightBoundary - _worldLeftBoundary) / (UnityEngine.Screen.width > UnityEngine.Screen.height ? UnityEngine.Screen.width : UnityEngine.Screen.height);
            _halfWidth = width * 0.5f;
            Reset(-1);
        }

        private void Update()
        {
            checkSelectItem();
            rotateItem();
            scrollGroup();
            scaleItem();
        }
        #endregion

        #region public methods
        /// <summary>
        /// 重置滚动框
        /// </summary>
        /// <param name="selectCarID"></param>
        public void Reset(int selectCarID = -1)
        {
            // Rebuilds every item and clears the selection, so the next checkSelectItem announces
            // one again. It then shifts group so the item for selectCarID sits at the centre, or
            // the dice when the ID is not listed. For example, width 2 and list index 3 put group
            // at x = -6.
            clearList();
            createList();
            _currentSelectId = -1;

            _groupTotalWidth = (_list.Length - 1) * width;
            _groupSelectTotalLength = _list.Length * width;
            int index = getIndex(selectCarID);
            group.localPosition = new Vector3(-(index * width), 0, 0);
        }
        #endregion
        #region private methods
        private void createList()
        {
            createOwnedAndNotOwnedCarIDs();
            // One slot per car plus the dice. Cars is indexed by car ID below, so each ID must
            // equal its position in Cars, and the owned and not-owned lists together must hold
            // Cars.Length IDs.
            _list = new Controller[GlobalRes.Instance.Cars.Length + 1];
            _list[0] = Instantiate(GlobalRes.Instance.Prefab_Dice).GetComponent<Controller>();
            setItem(0, _list[0]);
            for (int i = 0; i < _ownedCarIDs.Length; i++)
            {
                int index = i + 1;
                _list[index] = Instantiate(GlobalRes.Instance.Cars[_ownedCarIDs[i]].gameObject).GetComponent<Controller>();
                setItem(index, _list[index]);
            }
            for (int i = 0; i < _notOwnedCarIDs.Length; i++)
            {
                int index = i + _ownedCarIDs.Length + 1;
                _list[index] = Instantiate(GlobalRes.Instance.Cars[_notOwnedCarIDs[i]].gameObject).GetComponent<Controller>();
                setItem(index, _list[index]);
            }
        }

        private void clearList()
        {
            if (_list != null)
            {
                for (int i = 0; i < _list.Length; i++)
                {
                    Destroy(_list[i].myGameObject);
                }
                _list = null;
            }
        }

        /// <summary>
        /// Turns a gameplay car into a display model: NGUI3D layer, kinematic rigidbody without
        /// gravity, collider off, and collision, effect, trigger point and exhaust children
        /// removed. The collision and effect children may be missing, but every prefab, the dice
        /// included, must have a triggerpoint child.
        /// </summary>
        private void setItem(int index, Controller controller)
        {
            UIManager.SetGameObjectLayer(controller.myTransform, LayerMask.NameToLayer("NGUI3D"));
            controller.myRigidbody.useGravity = false;
            controller.myRigidbody.isKinematic = true;
            controller.GetComponent<Collider>().enabled = false;
            Transform t = controller.myTransform.FindChild("collision");
            if (t != null) Destroy(t.gameObject);
            t = controller.myTransform.FindChild("effect");
            if (t != null) Destroy(t.gameObject);
            Destroy(controller.myTransform.FindChild("triggerpoint").gameObject);
            for (int i = 0; i < controller.exhausts.Length; i++)
            {
                Destroy(controller.exhausts[i].gameObject);
            }
            controller.exhausts = new ParticleSystem[0];

            controller.myTransform.parent = group;
            controller.myTransform.localScale = Vector3.one;
            controller.myTransform.localPosition = new Vector3(index * width, 0, 0);
            controller.myTransform.localRotation = Quaternion.Euler(new Vector3(0, 135, 0));
            if (index > _ownedBoundaryIndex)
                controller.carRenderer.material.shader = GlobalRes.Instance.Shader_Decoloration;
        }

        private void rotateItem()
        {
            _rotateStep = Vector3.zero;
            _rotateStep.y = rotateSpeed * Time.deltaTime;
            // Rotates only the dice and owned cars, by rotateSpeed degrees per second about local
            // y.
            for (int i = 0; i <= _ownedBoundaryIndex; i++)
            {
                _list[i].myTransform.Rotate(_rotateStep);
            }
        }

        private void scrollGroup()
        {
            if (Input.touchCount > 0)
            {
                _touch = getTouch(_touch);
                if (_touch.phase == TouchPhase.Began)
                {
                    _isTouchMove = true;
                    _lastScreenPosition = _currentScreenPosition = _touch.position;
                } else if (_touch.phase == TouchPhase.Moved || _touch.phase == TouchPhase.Stationary)
                {
                    _isTouchMove = true;
                    _currentScreenPosition = _touch.position;
                    // Pixel x movement since the last frame. It drives group below and carries on
                    // as inertia after release.
                    _deltaScreenPosition = _currentScreenPosition.x - _lastScreenPosition.x;
                    _lastScreenPosition = _currentScreenPosition;
                } else if (_touch.phase == TouchPhase.Ended)
                {
                    _isTouchMove = false;
                } else if (_touch.phase == TouchPhase.Canceled)
                {
                    _isTouchMove = false;
                    _touch = Input.GetTouch(0);
                }
            }

            _groupTailPosition = group.localPosition.x + _groupTotalWidth;
            if (!_isTouchMove)
            {
                // An overshoot is the first item right of centre or the last item left of centre.
                // Rebound starts only in a frame with no moving touch, and any touch cancels it.
                if (group.localPosition.x > 0 || _groupTailPosition < 0)
                {
                    _isRebound = true;
                }
            }
            if (_isTouchMove)
            {
                _isRebound = false;
            }
            if (_isRebound)
            {
                if (Mathf.Approximately(group.localPosition.x, 0) || Mathf.Approximately(_groupTailPosition, 0))
                {
                    _isRebound = false;
                }
                else if (group.localPosition.x > 0)
                {
                    // Each frame closes smoothRebound * deltaTime of the gap, then snaps to 0
                    // under THRESHOLD. The right end below does the same toward -_groupTotalWidth.
                    group.localPosition = new Vector3(Mathf.Lerp(group.localPosition.x, 0, smoothRebound * Time.deltaTime), 0, 0);
                    if (group.localPosition.x < THRESHOLD)
                    {
                        group.localPosition = Vector3.zero;
                    }
                }
                else if (_groupTailPosition < 0)
                {
                    group.localPosition = new Vector3(Mathf.Lerp(group.localPosition.x, -_groupTotalWidth, smoothRebound * Time.deltaTime), 0, 0);
                    _groupTailPosition = group.localPosition.x + _groupTotalWidth;
                    if (Mathf.Abs(_groupTailPosition) < THRESHOLD)
                    {
                        group.localPosition = new Vector3(-_groupTotalWidth, 0, 0);
                    }
                }
            }
            else
            {
                if (_deltaScreenPosition > 0)
                {
                    if (group.localPosition.x > 0)
                    {
                        // While dragging past an end, the drag shrinks with the overshoot. With
                        // right boundary 5 and group at x = 2, a rightward drag keeps (5 - 2) / 5
                        // = 60% of its length, and from x = 5 on it is zero. The left end mirrors
                        // this with the tail and the negative left boundary.
                        _deltaScreenPosition *=
                            (_worldRightBoundary - (group.localPosition.x > _worldRightBoundary ? _worldRightBoundary : group.localPosition.x)) / _worldRightBoundary;
                    }
                }
                else if (_deltaScreenPosition < 0)
                {
                    if (_groupTailPosition < 0)
                    {
                        _deltaScreenPosition *=
                            (_worldLeftBoundary - (_groupTailPosition < _worldLeftBoundary ? _worldLeftBoundary : _groupTailPosition)) / _worldLeftBoundary;
                    }
                }
            }

            if (!Mathf.Approximately(_deltaScreenPosition, 0))
            {
                // Moves group by the delta in world units. The delta then decays by smoothDrag *
                // deltaTime so group coasts after release, and it drops to 0 below DRAG_THRESHOLD
                // pixels.
                group.localPosition = new Vector3(group.localPosition.x + _deltaScreenPosition * _screenToWorld, 0, 0);
                _deltaScreenPosition = Mathf.Lerp(_deltaScreenPosition, 0, smoothDrag * Time.deltaTime);
                if (Mathf.Abs(_deltaScreenPosition) < DRAG_THRESHOLD)
                    _deltaScreenPosition = 0;
            }
            // Cleared every frame, so a frame without a Began, Moved or Stationary touch counts as
            // released.
            _isTouchMove = false;
        }

        private Touch getTouch(Touch touch)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].fingerId == touch.fingerId)
                {
                    return Input.touches[i];
                }
            }
            return touch;
        }

        private void checkSelectItem()
        {
            // Half a width is added before truncating so that the item nearest the centre wins.
            // Width 2 and group x = -3.2 give offset 4.2 and index 2, while x = -2.8 gives 3.8 and
            // index 1. An offset exactly equal to the total length yields the item count, which
            // changeSelectId treats as no selection.
            float offset = -group.localPosition.x + _halfWidth;
            if (offset >= 0 && offset <= _groupSelectTotalLength)
            {
                changeSelectId((int)(offset / width));
            }
            else
            {
                changeSelectId(-1);
            }
        }

        private void changeSelectId(int id)
        {
            // Acts only on a change. The old item returns to its slot in group on NGUI3D, and the
            // new one moves to this transform's origin on NGUI3DTop, so it stays centred while
            // group scrolls; then the handler fires and the sound plays. IDs out of range only
            // deselect.
            if (_currentSelectId != id)
            {
                if (_currentSelectId >= 0 && _currentSelectId < _list.Length)
                {
                    _list[_currentSelectId].myTransform.parent = group;
                    _list[_currentSelectId].myTransform.localPosition = new Vector3(_currentSelectId * width, 0, 0);
                    UIManager.SetGameObjectLayer(_list[_currentSelectId].myTransform, LayerMask.NameToLayer("NGUI3D"));
                }
                _currentSelectId = id;
                if (_currentSelectId >= 0 && _currentSelectId < _list.Length)
                {
                    _list[_currentSelectId].myTransform.parent = myTransform;
                    _list[_currentSelectId].myTransform.localPosition = Vector3.zero;
                    UIManager.SetGameObjectLayer(_list[_currentSelectId].myTransform, LayerMask.NameToLayer("NGUI3DTop"));
                    if (onChangeSelectIdHandler != null)
                        onChangeSelectIdHandler(getCarID(_currentSelectId), (_currentSelectId <= _ownedBoundaryIndex));
                    
                    gbb.GetSoundManager.PlayEF(soundChangeSelect, 1);
                }
            }
        }

        private void scaleItem()
        {
            if (_currentSelectId >= 0 && _currentSelectId < _list.Length)
            {
                // Compares only the x scale and snaps within THRESHOLD. Every other item eases
                // back to 1 the same way below.
                if (!Mathf.Approximately(_list[_currentSelectId].myTransform.localScale.x, scale.x))
                {
                    _list[_currentSelectId].myTransform.localScale = Vector3.Lerp(_list[_currentSelectId].myTransform.localScale, scale, smoothScale * Time.deltaTime);
                    if (Mathf.Abs(_list[_currentSelectId].myTransform.localScale.x - scale.x) < THRESHOLD)
                    {
                        _list[_currentSelectId].myTransform.localScale = scale;
                    }
                }
            }
            for (int i = 0; i < _list.Length; i++)
            {
                if (i!=_currentSelectId)
                {
                    if (!Mathf.Approximately(_list[i].myTransform.localScale.x, 1))
                    {
                        _list[i].myTransform.localScale = Vector3.Lerp(_list[i].myTransform.localScale, Vector3.one, smoothScale * Time.deltaTime);
                        if (Mathf.Abs(_list[i].myTransform.localScale.x - 1) < THRESHOLD)
                        {
                            _list[i].myTransform.localScale = Vector3.one;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Owned IDs keep the save data's order and not-owned IDs follow the order of Cars. The
        /// boundary index is the owned count because the dice takes slot 0.
        /// </summary>
        private void createOwnedAndNotOwnedCarIDs()
        {
            _ownedCarIDs = GameLocalDataHelper.Instance.data.ownedCarIDs.ToArray();
            List<int> list = new List<int>();
            for (int i = 0; i < GlobalRes.Instance.Cars.Length; i++)
            {
                if (!GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(GlobalRes.Instance.Cars[i].id))
                    list.Add(GlobalRes.Instance.Cars[i].id);
            }
            _notOwnedCarIDs = list.ToArray();
            _ownedBoundaryIndex = _ownedCarIDs.Length;
        }

        private int getCarID(int index)
        {
            // Reverses the slot layout. With 2 owned cars, index 2 gives _ownedCarIDs[1], index 4
            // gives _notOwnedCarIDs[1], and index 0 or any index past the cars gives -1.
            if (index > 0 && index <= _ownedCarIDs.Length)
                return _ownedCarIDs[index - 1];

            if (index > _ownedCarIDs.Length && index <= GlobalRes.Instance.Cars.Length)
                return _notOwnedCarIDs[index - _ownedCarIDs.Length - 1];

            return -1;
        }

        private int getIndex(int selectCarID)
        {
            // An owned match at i gives slot i + 1, and a not-owned match gives i + 1 + owned
            // count. An unknown ID such as -1 gives 0, the dice.
            int index = getListIndex(selectCarID, _ownedCarIDs);
            if (index != -1) return index + 1;
            index = getListIndex(selectCarID, _notOwnedCarIDs);
            if (index != -1) return index + 1 + _ownedCarIDs.Length;
            return 0;
        }

        private int getListIndex(int id, int[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == id) return i;
            }
            return -1;
        }

        private void OnDestroy()
        {
            
        }
        #endregion
    }
}
