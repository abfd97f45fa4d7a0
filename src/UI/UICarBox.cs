/*
 * Runs a car box that costs 200 gold and grants a random car the player does not own yet. Buy
 * checks the gold and whether any car is still locked, then hides the main panel and plays the
 * open animation. OnOpenAnimationFinishedHandler picks the car, deducts the gold, saves, and shows
 * a display copy with its physics removed. Update grows and spins that copy. Continue selects the
 * new car and loads the scene, Close runs the stored callback, and the box button calls Reset for
 * another try.
 */
using System.Collections.Generic;

using UnityEngine;

using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Player;
using ELROREL.Core.Manager;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UICarBox")]
    public class UICarBox : UIBase
    {

        public AudioClip sound_CarBoxOpen;
        public AudioClip sound_CarBoxGetCar;
        
        public Animator ani_CarBox;

        public UILabel lab_Gold;
        public UILabel lab_Price;
        public UILabel lab_CarName;

        public GameObject but_Close;
        public GameObject but_Buy;
        public GameObject but_BuyHide;
        public GameObject but_Get_Continue;
        public GameObject but_Get_CarBox;

        public GameObject pan_Main;
        public GameObject pan_Get;

        /// <summary>
        /// Parent for the display car; its local origin is where the car is placed.
        /// </summary>
        public Transform carCenter;
        /// <summary>
        /// Spin speed of the display car around Y, in degrees per second.
        /// </summary>
        public float rotate;
        /// <summary>
        /// Rate factor for the scale-in, multiplied by deltaTime each frame.
        /// </summary>
        public float smoothScale;

        public ParticleSystem eff_Boom;
        public UIPlayTween twe_White;

        /// <summary>
        /// Id granted by the last opening; Continue saves it as the selected car.
        /// </summary>
        private int _currentGetCarId;
        /// <summary>
        /// Display copy shown in the result panel; destroyed on Reset or before the next copy is
        /// made.
        /// </summary>
        private Controller _currentGetCar;

        public System.Action onCloseHandler;

        public override void Init()
        {
            // 点击关闭
            UIEventListener.Get(but_Close).onPress += onCloseButtonPressHandler;
            // 购买车辆（购买按钮，购买按钮（隐藏））
            UIEventListener.Get(but_Buy).onPress += onBuyButtonPressHandler;
            UIEventListener.Get(but_BuyHide).onPress += onBuyButtonPressHandler;
            // 点击继续（将车辆保存到本地，触发之后的自动操作（隐藏UI，进入主场景（比赛界面，车库界面）））
            UIEventListener.Get(but_Get_Continue).onPress += onContinueButtonPressHandler;
            // 点击再次购买
            UIEventListener.Get(but_Get_CarBox).onPress += onCarBoxButtonPressHandler;

            // 复位白光
            twe_White.resetOnPlay = true;
        }

        public override void Reset()
        {
            // 销毁车辆实体
            if (_currentGetCar != null)
            {
                // Removes the car from a previous opening so a new attempt starts with an empty
                // stage.
                Destroy(_currentGetCar.myGameObject);
            }

            // 显示金币数量
            lab_Gold.text = GameLocalDataHelper.Instance.data.gold.ToString();
            // 显示价格
            lab_Price.text = 200.ToString();

            // 关闭特效
            eff_Boom.Stop();
            // 显示按钮
            pan_Main.SetActive(true);
            // 隐藏获取车辆
            pan_Get.SetActive(false);
            ani_CarBox.Play("create");
        }

        public void Reset(System.Action onCloseHandler)
        {
            // Clearing before adding means only the latest callback is kept.
            Reset();

            if (this.onCloseHandler != null)
            {
                this.onCloseHandler = null;
            }
            this.onCloseHandler += onCloseHandler;
        }

        public override void Dispose()
        {
            UIEventListener.Get(but_Close).onPress -= onCloseButtonPressHandler;
            UIEventListener.Get(but_Buy).onPress -= onBuyButtonPressHandler;
            UIEventListener.Get(but_BuyHide).onPress -= onBuyButtonPressHandler;
            UIEventListener.Get(but_Get_Continue).onPress -= onContinueButtonPressHandler;
            UIEventListener.Get(but_Get_CarBox).onPress -= onCarBoxButtonPressHandler;
        }

        void Update()
        {
            if (_currentGetCar != null)
            {
                // 缩放动态调整
                if (!Mathf.Approximately(_currentGetCar.myTransform.localScale.x, 1f))
                {
                    _currentGetCar.myTransform.localScale = Vector3.Slerp(_currentGetCar.myTransform.localScale, Vector3.one, smoothScale * Time.deltaTime);
                    // Slerp only gets closer to the target, so the scale is snapped to exactly one
                    // once it is within 0.05; for example, 0.96 snaps to 1.
                    if (Mathf.Abs(1f - _currentGetCar.myTransform.localScale.x) < 0.05f)
                    {
                        _currentGetCar.myTransform.localScale = Vector3.one;
                    }
                }

                // 使得车辆旋转
                _currentGetCar.myTransform.Rotate(new Vector3(0, rotate * Time.deltaTime, 0f));
            }
        }

        public void OnOpenAnimationFinishedHandler()
        {
            // 播放盒子打开时出现的声音效
            gbb.GetSoundManager.PlayEF(sound_CarBoxGetCar, 1f);

            // 播放特效和白光
            eff_Boom.Play();
            twe_White.Play(true);

            // 获取所有的车辆id
            List<int> notOwnedCarIds = new List<int>();
            // Collects the ids of all cars not yet owned, so the random pick below cannot return a
            // car the player already has.
            for (int i = 0; i < GlobalRes.Instance.Cars.Length; i++)
            {
                if (!GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(GlobalRes.Instance.Cars[i].id))
                {
                    notOwnedCarIds.Add(GlobalRes.Instance.Cars[i].id);
                }
            }

            // 从临时数组中拿出一个随机车辆
            _currentGetCarId = notOwnedCarIds[Random.Range(0, notOwnedCarIds.Count)];

            // 判断是否拿到重复车辆
            if (!GameLocalDataHelper.Instance.data.ownedCarIDs.Contains(_currentGetCarId))
            {
                // The deduction, the new owned id and Save happen together, so the gold spent and
                // the car granted are stored in the same save.
                GameLocalDataHelper.Instance.data.gold -= 200;
                GameLocalDataHelper.Instance.data.ownedCarIDs.Add(_currentGetCarId);
                GameLocalDataHelper.Instance.Save();
            }

            // 销毁上一次有可能存在的实体车
            if (_currentGetCar != null)
            {
                Destroy(_currentGetCar.myGameObject);
            }

            // 实体化车
            _currentGetCar = Instantiate(GlobalRes.Instance.Cars[_currentGetCarId].gameObject).GetComponent<Controller>();

            // 改变车辆的层次
            UIManager.SetGameObjectLayer(_currentGetCar.myTransform, LayerMask.NameToLayer("NGUI"));

            // 移除所有不需要的部分
            _currentGetCar.myRigidbody.useGravity = false;
            _currentGetCar.myRigidbody.isKinematic = true;
            _currentGetCar.GetComponent<Collider>().enabled = false;

            Transform collision = _currentGetCar.myTransform.FindChild("collision");
            if (collision != null)
            {
                Destroy(collision.gameObject);
            }

            Transform effect = _currentGetCar.myTransform.FindChild("effect");
            if (effect != null)
            {
                Destroy(effect.gameObject);
            }
            Destroy(_currentGetCar.myTransform.FindChild("triggerpoint").gameObject);

            // 将所有的尾焰移除
            for (int i = 0; i < _currentGetCar.exhausts.Length; i++)
            {
                Destroy(_currentGetCar.exhausts[i].gameObject);
            }
            // An empty array replaces the list, so it no longer refers to the exhaust objects just
            // destroyed.
            _currentGetCar.exhausts = new ParticleSystem[0]; // 清空数组

            // 设置车辆位置等基本信息
            _currentGetCar.myTransform.parent = carCenter;
            // Starts at scale zero so Update grows the car into view.
            _currentGetCar.myTransform.localScale = Vector3.zero;
            _currentGetCar.myTransform.localPosition = Vector3.zero;
            _currentGetCar.myTransform.localRotation = Quaternion.Euler(Vector3.zero);

            // 显示车辆名字
            lab_CarName.text = LanguageHelper.Instance.GetString(GlobalRes.Instance.Cars[_currentGetCarId].name);

            // 显示面板
            pan_Get.SetActive(true);
        }


        // 关闭按钮按下
        void onCloseButtonPressHandler(GameObject go, bool state)
        {
            // Acts on release (state false), as do all the press handlers in this class.
            if (!state)
            {
                // 关闭车辆界面
                gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
                // 触发回调（往标题页面跳二次转场）
                if (onCloseHandler != null)
                {
                    onCloseHandler();
                }
            }
        }

        // 购买按钮按下
        void onBuyButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                // 判断金额是否足够
                if (GameLocalDataHelper.Instance.data.gold >= 200)
                {
                    // 邀请测试问题：如果车辆已经解锁完毕，就不允许解锁
                    if (GameLocalDataHelper.Instance.data.ownedCarIDs.Count ==
                        GlobalRes.Instance.Cars.Length)
                    {
                        gbb.GetUIManager.Alert().Show(LanguageHelper.Instance.GetString("YOU ALREADY HAVE ALL THE CARS"), null);
                    }
                    else
                    {
                        // 隐藏面板
                        pan_Main.SetActive(false);
                        // 动画播放
                        ani_CarBox.Play("open");
                        // 播放盒子打开的声效
                        gbb.GetSoundManager.PlayEF(sound_CarBoxOpen, 1f);
                    }
                }
                else
                {
                    gbb.GetUIManager.Alert().Show(LanguageHelper.Instance.GetString("NOT ENOUGH GOLD"), null);
                }
            }
        }

        // 继续按钮按下
        void onContinueButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                // 保存数据
                GameLocalDataHelper.Instance.data.selectCarID = _currentGetCarId;
                GameLocalDataHelper.Instance.Save();

                // 关闭车辆界面
                gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
                // 进入场景
                GameManager.LoadScene();
            }
        }

        // 购买按钮按下
        void onCarBoxButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                // Reset destroys the display car, refreshes the gold label to the reduced balance
                // and replays the create animation, ready for another purchase.
                Reset();
            }
        }
    }
}
