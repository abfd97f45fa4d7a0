/*
 * Base class for UI panels. Awake caches the GameObject and Transform and then calls Init, so
 * subclasses can use myGameObject and myTransform inside Init. OnDestroy calls Dispose, which lets
 * subclasses remove event hooks. Reset is never called by the base, so callers invoke it
 * themselves.
 */
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    public abstract class UIBase : MonoBehaviour
    {

        private GameObject _myGameObject;
        public GameObject myGameObject
        {
            get { return _myGameObject; }
        }

        private Transform _myTransform;
        public Transform myTransform
        {
            get { return _myTransform; }
        }

        void Awake()
        {
            _myGameObject = gameObject;
            _myTransform = GetComponent<Transform>();

            // Runs after the cache fields are set; subclass Init code depends on that order.
            Init();
        }

        /// <summary>
        /// 根据名字实现UI初始化
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// 根据名字实现UI重置
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// 根据名字实现UI逻辑（显示）
        /// </summary>
        public virtual void Show()
        {
            _myGameObject.SetActive(true);
        }

        /// <summary>
        /// 根据名字实现UI逻辑（隐藏）
        /// </summary>
        public virtual void Hide()
        {
            _myGameObject.SetActive(false);
        }

        /// <summary>
        /// 根据名字实现UI销毁逻辑
        /// </summary>
        public abstract void Dispose();

        void OnDestroy()
        {
            // Gives each subclass one place to undo its Init subscriptions when Unity destroys the
            // object.
            Dispose();
        }
    }
}
