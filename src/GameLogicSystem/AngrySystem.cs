/*
 * Runs a rage mechanic: a meter from 0 to 100 filled by random steps, plus a timed tapping phase
 * that ends in an explosion. OpenAngryOperation pauses the game, switches the camera, stops music,
 * copies the collision records involving the person from GameManager and shows the tapping UI.
 * While the phase is open, PlusClickNumber counts taps and Tick, which must be called repeatedly,
 * adds unscaled time. After 8 seconds Tick resumes play, registers a physics action that pushes
 * the computers from the copied records with force scaled by taps, and schedules UIGame to
 * reappear one unit later. Init must run before use; Dispose and ClearHandler drop listeners and
 * records.
 */
using System.Collections.Generic;
using Assets.Game.Scripts.Map;
using Assets.Game.Scripts.Player;
using Assets.Game.Scripts.Player.Computer;
using Assets.Game.Scripts.Player.Person;
using Assets.Game.Scripts.UI;
using System;
using UnityEngine;
using ELROREL.Core;
using ELROREL.Core.Manager;

namespace Assets.Game.Scripts.GameLogicSystem
{
    public class AngrySystem
    {
        #region 单例
        private static AngrySystem _Instance;
        private AngrySystem() { }
        public static AngrySystem Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new AngrySystem(); }
                return _Instance;
            }
        }
        #endregion

        public const int MAX_ANGRY_VALUE = 100;
        public const float ANGRY_OPERATION_DURATION = 8;

        /// <summary>
        /// The sound plays only when the value crosses from below 100 to 100 or more. Example: 95 +
        /// 10 gives 105, which plays the sound and clamps to 100; a further add starting at 100
        /// plays nothing.
        /// </summary>
        private int _currentAngryValue;
        public int currentAngryValue
        {
            get
            {
                return _currentAngryValue;
            }
            set
            {
                if(value >= MAX_ANGRY_VALUE && _currentAngryValue < MAX_ANGRY_VALUE)
                {
                    //愤怒值达到max
                    gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Angry_Begin, 1);
                }

                _currentAngryValue = value;

                if (_currentAngryValue < 0)
                {
                    _currentAngryValue = 0;
                }
                else if (_currentAngryValue > MAX_ANGRY_VALUE)
                {
                    _currentAngryValue = MAX_ANGRY_VALUE;
                }
            }
        }

        /// <summary>
        /// Filled by OpenAngryOperation and emptied by the physics action that ends the phase.
        /// </summary>
        public List<PlayerToPlayerCollisionInfo> personCollisionInfos;
        private bool _isAngryOperation;

        private int _clickNumber;
        private float _clickTimer;

        /// <summary>
        /// Receives the current value and the maximum.
        /// </summary>
        public Action<int, int> onAngryValueChange;
        public Action<int> onClickNumberChange;
        /// <summary>
        /// Receives the elapsed fraction of the phase, e.g. 2 of 8 seconds gives 0.25.
        /// </summary>
        public Action<float> onClickTimerUpdate;

        public void Init()
        {
            _currentAngryValue = 0;

            personCollisionInfos = new List<PlayerToPlayerCollisionInfo>();
            _isAngryOperation = false;
            _clickNumber = 0;
            _clickTimer = 0;
        }

        public void Tick()
        {
            if (_isAngryOperation)
            {
                // Unscaled time keeps this timer moving while the game is paused.
                if(_clickTimer >= ANGRY_OPERATION_DURATION)
                {
                    //点击计数完成
                    _isAngryOperation = false;

                    ResetAngryValue();

                    //恢复游戏
                    GameManager.Instance.Play();
                    //相机转移至人物
                    GameManager.Instance.mapManager.cameraManager.SetCameraActiveMode(CameraActiveMode.FollowPlayer);
                    //恢复音乐
                    LoopAudioManager.Play();

                    //愤怒爆炸
                    float explosionForce = 10 * _clickNumber;
                    // Force and radius both grow linearly with taps: 15 taps give 150 for each, 0
                    // taps give 0. The center is the person's position when the phase ends.
                    Vector3 explosionPosition = GameManager.Instance.person.controller.myRigidbody.position;
                    float explosionRadius = 10 * _clickNumber;

                    //注册物理思考
                    GameManager.Instance.RegistPhysicsAction(() =>
                    {
                        //电脑与玩家的碰撞信息，需要施加力
                        PlayerToPlayerCollisionInfo playerToPlayerCollisionInfo;
                        // Only the computer side of each pair is pushed; if playerA is a computer,
                        // playerB is left alone.
                        for (int i = personCollisionInfos.Count - 1; i >= 0; i--)
                        {
                            playerToPlayerCollisionInfo = personCollisionInfos[i];
                            if (playerToPlayerCollisionInfo.playerA is Computer)
                            {
                                //对PlayerA施加外力
                                addAngryExplosionForce(playerToPlayerCollisionInfo.playerA, explosionForce, explosionPosition, explosionRadius);
                            }
                            else if(playerToPlayerCollisionInfo.playerB is Computer)
                            {
                                //对PlayerB施加外力
                                addAngryExplosionForce(playerToPlayerCollisionInfo.playerB, explosionForce, explosionPosition, explosionRadius);
                            }
                        }

                        // Emptied so the next phase starts with no records.
                        personCollisionInfos.Clear();

                        // 播放爆炸效果
                        GameObject.Instantiate(GlobalRes.Instance.Effect_AngryExplosion, GameManager.Instance.person.controller.myRigidbody.position, Quaternion.identity);
                        //愤怒爆炸音效
                        gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Angry_Explosion, 1);
                        //游戏镜头抖动
                        GameManager.Instance.mapManager.cameraManager.Shake(2f);
                    });
                    //注册Ticker
                    GameManager.Instance.gameTimerManager.Regist((t) =>
                    {
                        //显示UIGame
                        UIGame.ShowUIGame();
                    }, 1);

                    UIAngrySystem.HideAngryOperation();
                }
                else
                {
                    _clickTimer += Time.unscaledDeltaTime;
                    if(null != onClickTimerUpdate)
                    {
                        onClickTimerUpdate(_clickTimer / ANGRY_OPERATION_DURATION);
                    }
                }
            }
        }

        /// <summary>
        /// 增加愤怒值
        /// </summary>
        public void AngryValueUp()
        {
            // The integer Range excludes its upper bound, so each call adds 1 to 20.
            currentAngryValue += UnityEngine.Random.Range(1, 21);
            if (null != onAngryValueChange)
            {
                onAngryValueChange(currentAngryValue, MAX_ANGRY_VALUE);
            }
        }

        public void ResetAngryValue()
        {
            // Goes through the setter, which clamps to 0 without playing the max sound.
            currentAngryValue = 0;
            UIAngrySystem.ResetAngryValue();
        }



        public void PlusClickNumber()//增加点击计数
        {
            _clickNumber++;
            if (null != onClickNumberChange)
            {
                onClickNumberChange(_clickNumber);
            }
        }

        /// <summary>
        /// Repeated calls during an open phase do nothing, so counts and records are not reset
        /// midway.
        /// </summary>
        public void OpenAngryOperation()
        {
            if (!_isAngryOperation)
            {
                _isAngryOperation = true;
                _clickNumber = 0;
                _clickTimer = 0;

                //暂停游戏
                GameManager.Instance.Pause();
                //暂停相机追踪，设置相机为观察状态
                GameManager.Instance.mapManager.cameraManager.SetCameraActiveMode(CameraActiveMode.CloseObservation);
                //停止音乐
                LoopAudioManager.Stop();


                //取出玩家的碰撞信息
                PlayerToPlayerCollisionInfo playerToPlayerCollisionInfo;
                // The entries stay in GameManager.collisionInfos, which GameManager is still walking
                // and clears after its loop.
                for (int i = GameManager.Instance.collisionInfos.Count - 1; i >= 0; i--)
                {
                    // Walking backward adds the records in reverse order; the same record objects
                    // are shared with GameManager.
                    playerToPlayerCollisionInfo = GameManager.Instance.collisionInfos[i];
                    if (playerToPlayerCollisionInfo.playerA is Person || playerToPlayerCollisionInfo.playerB is Person)
                    {
                        //碰撞信息与玩家有关
                        personCollisionInfos.Add(playerToPlayerCollisionInfo);
                    }
                }

                //隐藏UIGame
                UIGame.HideUIGame();
                //显示愤怒系统操作界面
                UIAngrySystem.ShowAngryOperation();
            }
        }

        /// <summary>
        /// The upwards modifier 3 adds lift to the push.
        /// </summary>
        private void addAngryExplosionForce(PlayerObject playerObject, float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            playerObject.controller.myRigidbody.AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 3);
        }

        public void ClearHandler()
        {
            onAngryValueChange = null;
            onClickNumberChange = null;
            onClickTimerUpdate = null;
        }

        /// <summary>
        /// Keeps the current rage value; only Init resets it.
        /// </summary>
        public void Dispose()
        {
            if(null != personCollisionInfos)
            {
                personCollisionInfos.Clear();
            }

            ClearHandler();
        }
    }
}
