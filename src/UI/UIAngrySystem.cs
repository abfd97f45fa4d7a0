/*
 * Drives the NGUI panel for the rage mini-game by showing what AngrySystem reports: a rage bar, a
 * click counter, a countdown bar and particle effects. Reset hooks three AngrySystem events, and
 * the handlers only store values that Update then animates frame by frame. Clicks and presses on
 * the two buttons go back to AngrySystem and trigger local effects. The static helpers act on the
 * single instance that Init stored, and each helper returns without doing anything until that
 * instance exists.
 */
using UnityEngine;

using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.GameLogicSystem;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIAngrySystem")]
    public class UIAngrySystem : UIBase
    {
        
        /// <summary>
        /// Set in Init and read by every static helper; the helpers silently do nothing while it is
        /// null.
        /// </summary>
        private static UIAngrySystem _Instance;

        public ParticleSystem par_Fire;
        public ParticleSystem par_Click;

        public UIPlayTween pt_ClickNumber;

        public UIWidget wid_AngryValueProgressBar;
        public UIProgressBar pb_AngryValueProgressBar;
        public UIProgressBar pb_CountdownProgressBar;

        public UILabel lab_ClickNumber;

        public UILabel lab_Time;
        public UILabel lab_Tips;

        public GameObject but_LeftClick;
        public GameObject but_RightClick;
        public GameObject pan_AngryOperation;

        public AudioSource audio_Background;

        public Transform tran_AngryBox;

        /// <summary>
        /// Seconds the rage bar stays fully visible after the last value change; once it reaches
        /// zero, Update starts fading the bar.
        /// </summary>
        private float _angryValueTimer;
        /// <summary>
        /// Value the bar currently shows; it steps toward _targetAngryValue by one per frame
        /// instead of jumping.
        /// </summary>
        private int _currentAngryValue;
        private int _targetAngryValue;

        public override void Init()
        {
            _Instance = this;

            // 反应UI点击次数的提示特效
            pt_ClickNumber.resetOnPlay = true;


            // 左右点击按钮点击事件
            UIEventListener.Get(but_LeftClick).onClick += onLeftRightClickButtonClickHandler;
            UIEventListener.Get(but_RightClick).onClick += onLeftRightClickButtonClickHandler;

            // 左右点击按钮按压事件
            UIEventListener.Get(but_LeftClick).onPress += onLeftRightClickButtonPressHandler;
            UIEventListener.Get(but_RightClick).onPress += onLeftRightClickButtonPressHandler;
        }

        public override void Reset()
        {
            // Labels are refreshed on every Reset, so they show the text for the language active
            // at that time.
            lab_Time.text = LanguageHelper.Instance.GetString("TIME");
            lab_Tips.text = LanguageHelper.Instance.GetString("CRAZY CLICK");

            pan_AngryOperation.SetActive(false);
            audio_Background.Stop();

            // Called before the three subscriptions so that a repeated Reset does not leave this
            // panel's handlers added twice, given that ClearHandler drops earlier subscribers.
            AngrySystem.Instance.ClearHandler();

            AngrySystem.Instance.onAngryValueChange += onAngryValueChangeHandler;
            AngrySystem.Instance.onClickNumberChange += onClickNumberChangeHandler;
            AngrySystem.Instance.onClickTimerUpdate += onClickTimerUpdateHandler;

            // 重置愤怒值
            ResetAngryValue();
            // 重置愤怒操作
            ResetAngryOperation();
        }

        public override void Dispose()
        {
            UIEventListener.Get(but_LeftClick).onClick -= onLeftRightClickButtonClickHandler;
            UIEventListener.Get(but_RightClick).onClick -= onLeftRightClickButtonClickHandler;

            UIEventListener.Get(but_LeftClick).onPress -= onLeftRightClickButtonPressHandler;
            UIEventListener.Get(but_RightClick).onPress -= onLeftRightClickButtonPressHandler;
        }

        /// <summary>
        /// Example: when the target goes from 0 to 30, the bar takes 30 frames to catch up,
        /// reaching 30 / MAX_ANGRY_VALUE. After that it holds for one second and then fades out
        /// over about one more second, because alpha drops by deltaTime from 1.
        /// </summary>
        void Update()
        {
            // 判断是否愤怒值正在变化，微调
            if (_currentAngryValue < _targetAngryValue)
            {
                _currentAngryValue++;
                pb_AngryValueProgressBar.value = (float)_currentAngryValue / AngrySystem.MAX_ANGRY_VALUE;
            }
            else
            {
                // 判断是否达到愤怒值的最高值，爆炸特效
                if (_currentAngryValue == AngrySystem.MAX_ANGRY_VALUE && !par_Fire.isPlaying)
                {
                    par_Fire.Play();
                }
                // 进度条不需要微调了
                if (_angryValueTimer <= 0)
                {
                    // 如果进度条还没有消失，将其识别掉
                    if (wid_AngryValueProgressBar.alpha > 0)
                    {
                        wid_AngryValueProgressBar.alpha -= Time.deltaTime;
                    }
                }
                else
                {
                    _angryValueTimer -= Time.deltaTime;
                }
            }
        }

        // 触发愤怒值变化事件
        void onAngryValueChangeHandler(int currentAngryValue, int totalAngryValue)
        {
            // 初始化进度条消失时间
            _angryValueTimer = 1f;

            // 判断微调进度条的目的位置是否正确
            if (_targetAngryValue != currentAngryValue)
            {
                _targetAngryValue = currentAngryValue;
            }

            // 判断进度条的值是否可见
            if (wid_AngryValueProgressBar.alpha < 1)
            {
                wid_AngryValueProgressBar.alpha = 1;
            }
        }

        // 触发点击次数变化事件
        void onClickNumberChangeHandler(int number)
        {
            // The [ff0000]...[-] pair is NGUI colour markup, so only the word HIT appears in red
            // after the number.
            lab_ClickNumber.text = number + " [ff0000]HIT[-]";
            pt_ClickNumber.Play(true);

            // The box scale grows linearly with clicks up to 100 and stays capped after that, so
            // it ranges from 1 to 6. For example, 40 clicks gives 0.4 * 5 + 1 = 3, and 150 clicks
            // gives 6.
            float scale = number / 100f;
            float finalScale = (scale > 1f ? 1f : scale) * 5 + 1;

            tran_AngryBox.localScale = new Vector3(finalScale, finalScale, finalScale);

        }

        // 触发倒计时秒数变更事件
        void onClickTimerUpdateHandler(float per)
        {
            // per is written straight to the bar, so it is expected as a fraction from 0 to 1.
            pb_CountdownProgressBar.value = per;
        }


        #region OnClick事件Handler
        // 左右点击按钮点击
        void onLeftRightClickButtonClickHandler(GameObject go)
        {
            // 向系统添加一个点击次数
            AngrySystem.Instance.PlusClickNumber();
        }

        // 左右点击按钮按下
        void onLeftRightClickButtonPressHandler(GameObject go, bool state)
        {
            // state is true on press-down, so the effect and sound fire at touch time rather than
            // on release.
            if (state)
            {
                // 让粒子系统播放
                if (!par_Click.isPlaying)
                {
                    // Simulate with restart set rewinds the click particles to their start; the
                    // isPlaying guard lets a burst that is already running finish.
                    par_Click.Simulate(0f, true, true);
                }

                // 播放点击声效
                ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Angry_Click, 1f);
            }
        }
        #endregion


        /// <summary>
        /// Zeroes both the current and target values so Update has nothing to animate. It also
        /// hides the bar at once, without fading.
        /// </summary>
        public static void ResetAngryValue()
        {
            if (_Instance == null)
            {
                return;
            }

            // 愤怒值显示部分
            _Instance.wid_AngryValueProgressBar.alpha = 0;
            _Instance._angryValueTimer = 0;
            _Instance._currentAngryValue = _Instance._targetAngryValue = 0;
            // 爆炸特效
            _Instance.par_Fire.Stop();
        }

        /// <summary>
        /// Puts the countdown, the box scale and the click effect back to their idle states; the
        /// rage-bar display is not touched here.
        /// </summary>
        public static void ResetAngryOperation()
        {
            if (_Instance == null)
            {
                return;
            }

            // 倒计时不显示
            _Instance.pb_CountdownProgressBar.value = 0;
            // 点击次数说明的缩放
            _Instance.tran_AngryBox.localScale = Vector3.one;
            // 点击特效
            _Instance.par_Click.Stop();
        }

        // 将愤怒界面显示
        public static void ShowAngryOperation()
        {
            if (_Instance == null)
            {
                return;
            }

            // 显示面板
            _Instance.pan_AngryOperation.SetActive(true);
            // 重置面板
            _Instance.pb_CountdownProgressBar.value = 0;
            // 屏蔽点击数值
            _Instance.lab_ClickNumber.text = string.Empty;
            // 将声音播放（背景音）
            _Instance.audio_Background.Play();
            // 停止刹车声
            ELROREL.Core.gbb.GetSoundManager.StopEF();

            // 愤怒值重置
            ResetAngryValue();
            ResetAngryOperation();
        }

        // 将愤怒界面隐藏
        public static void HideAngryOperation()
        {
            if (_Instance == null)
            {
                return;
            }

            // 隐藏面板
            _Instance.pan_AngryOperation.SetActive(false);
            // 停止播放声音（背景音）
            _Instance.audio_Background.Stop();
        }

        // 加载一个愤怒系统的UI
        public static void CreateUIAngrySystem()
        {
            // Reset runs on the component of the opened UI; it is the call that hooks AngrySystem
            // events, so opening the panel without it would leave the panel deaf to them.
            ELROREL.Core.gbb.GetUIManager.OpenUI("UIAngrySystem").GetComponent<UIAngrySystem>().Reset();
        }

        // 卸载一个愤怒系统的UI
        public static void DestroyUIAngrySystem()
        {
            if (_Instance == null)
            {
                return;
            }

            ELROREL.Core.gbb.GetUIManager.CloseUIAndClearUIBuffer(_Instance.myGameObject);
        }
    }
}
