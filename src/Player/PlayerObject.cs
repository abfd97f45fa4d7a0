/*
 * Abstract base for a physics-driven player car. Awake caches the Controller and then calls the
 * subclass Init. Reset and Release show and hide the car between rounds. Update runs animation,
 * exhaust, last-attacker, buff, flip and scream logic each frame, and FixedUpdate hands driving to
 * the subclass FixedTick. Ground contact is written from outside through isOnTheGround, and most
 * of the per-frame steps read it. Only one buff is held at a time. The buff Enter/Exit methods set
 * forces, mass and scale from the configured base values rather than from the current ones.
 */
using Assets.Game.Scripts.Buff;
using Assets.Game.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.AI;
using ELROREL.Core;

namespace Assets.Game.Scripts.Player
{
    public abstract class PlayerObject : MonoBehaviour
    {
        #region public properties
        /// <summary>
        /// 物体质量
        /// </summary>
        public float normalMass = 1;
        /// <summary>
        /// 小车最大速度的平方
        /// </summary>
        public float maxSQRVelocity = 100;
        /// <summary>
        /// 最大方向速度
        /// </summary>
        public float maxSteeringVelocity = 3;
        /// <summary>
        /// 前进力度
        /// </summary>
        public float forwardForce = 60;
        /// <summary>
        /// 后退力度
        /// </summary>
        public float backwardForce = -30;
        /// <summary>
        /// 转向力度
        /// </summary>
        public float steeringForce = 80;
        /// <summary>
        /// 暂停控制
        /// </summary>
        public bool isPause;
        /// <summary>
        /// Buff
        /// </summary>
        public BuffBase buff;
        /// <summary>
        /// controller
        /// </summary>
        public Controller controller { get { return _controller; } }
        /// <summary>
        /// 当前前进力度
        /// </summary>
        public float currentForwardForce { get { return _currentForwardForce; } }
        /// <summary>
        /// 当前后退力度
        /// </summary>
        public float currentBackwardForce { get { return _currentBackwardForce; } }
        /// <summary>
        /// 当前转向力度
        /// </summary>
        public float currentSteeringForce { get { return _currentSteeringForce; } }
        /// <summary>
        /// 玩家是否处于场地上
        /// </summary>
        public bool isOnTheGround
        {
            get { return _isOnTheGround; }
            set {
                _isOnTheGround = value;
                // Landing re-arms the scream, so a car screams at most once per stretch of
                // airtime.
                if (_isOnTheGround) _isCanScream = true;
            }
        }
        /// <summary>
        /// 最后碰撞的玩家
        /// </summary>
        public PlayerObject lastCollisionPlayer { get { return _lastCollisionPlayer; } }
        /// <summary>
        /// 是否翻车
        /// </summary>
        public bool isFlip { get { return _isFlip; } }
        #endregion

        #region private properties
        private Controller _controller;
        private float _currentForwardForce;
        private float _currentBackwardForce;
        private float _currentSteeringForce;
        private bool _isOnTheGround;
        /// <summary>
        /// Who last hit this car. It is kept until the timer passes the duration, and the timer
        /// only advances while grounded.
        /// </summary>
        private PlayerObject _lastCollisionPlayer;
        private float _lastCollisionPlayerTimer;
        private float _lastCollisionPlayerDuration;
        private bool _isFlip;
        private float _checkFlipTimer;
        private float _flipTimer;
        private float _highLightTimer;
        private bool _isCanScream;
        /// <summary>
        /// Time.time before which PlayExpression shows nothing. It is 0 from Awake, which lets the
        /// first call through.
        /// </summary>
        private float _expressionTime;
        #endregion

        #region unity events
        private void Awake()
        {
            _controller = GetComponent<Controller>();
            _expressionTime = 0;
            // Runs after the controller is cached, so subclasses may use controller inside Init.
            Init();
        }

        /// <summary>
        /// Restores the base forces, mass and scale that the giant and power buffs change, and
        /// clears the last attacker and the flip state. The held buff, if any, is left as it is.
        /// </summary>
        public virtual void Reset()
        {
            controller.myGameObject.SetActive(true);
            _lastCollisionPlayer = null;
            controller.myRigidbody.mass = normalMass;
            controller.myRigidbody.transform.localScale = Vector3.one;
            _currentForwardForce = forwardForce;
            _currentBackwardForce = backwardForce;
            _currentSteeringForce = steeringForce;
            _isCanScream = true;
            resetFlip();
        }

        public virtual void Release()
        {
            controller.myGameObject.SetActive(false);
            ReleaseBuff();
        }

        private void Update()
        {
            runAnimation();
            runExhausts();
            // A game pause keeps the idle animation and exhaust visuals updating but freezes
            // timers, buffs, flip and scream, so paused time is not counted. This player's own
            // isPause is not checked here, so a frozen car still runs its buff.
            if (GameManager.Instance.isPause) return;
            runLastCollisionPlayerTimer();
            runBuff();
            runFlip();
            runScream();
        }

        private void FixedUpdate()
        {
            // Driving stops for either the global pause or this player's isPause, which is set by
            // Pause and by EnterFrozenBuff.
            if (GameManager.Instance.isPause || isPause) return;
            FixedTick(Time.deltaTime);
        }

        private void OnCollisionEnter(Collision col)
        {
            // The GameManager hears of the contact first, with the other car or null when the
            // collider is not a tagged player's; only then does the subclass react.
            GameManager.Instance.PlayerCollision(this, GetPlayerObjectFromCollision(col), col);
            SetCollisionEnter(col);
        }

        private void OnCollisionExit(Collision col)
        {
            
        }
        #endregion
        #region private methods
        private void resetFlip()
        {
            _isFlip = false;
            _checkFlipTimer = 0;
            _flipTimer = 0;
            _highLightTimer = 0;
            if (controller.carRenderer.material.shader != controller.carShader)
                controller.carRenderer.material.shader = controller.carShader;
        }

        private void runLastCollisionPlayerTimer()
        {
            // Forgets the last attacker once grounded time exceeds the duration; airtime does not
            // count. For example, with duration 3, a car knocked airborne for 2 s remembers its
            // attacker until it has spent over 3 s on the ground.
            if (_lastCollisionPlayer != null && isOnTheGround)
            {
                if (_lastCollisionPlayerTimer > _lastCollisionPlayerDuration)
                    _lastCollisionPlayer = null;
                else
                    _lastCollisionPlayerTimer += Time.deltaTime;
            }
        }

        private void runBuff()
        {
            if (buff != null)
                buff.Execute(Time.deltaTime);
        }

        private void runExhausts()
        {
            // Exhaust emits only while the car is grounded and its rigidbody is awake. The inner
            // checks write isExhaustsEmit only when its value changes.
            if (isOnTheGround && !controller.myRigidbody.IsSleeping())
            {
                if(!controller.isExhaustsEmit)
                    controller.isExhaustsEmit = true;
            }
            else
            {
                if (controller.isExhaustsEmit)
                    controller.isExhaustsEmit = false;
            }
        }

        /// <summary>
        /// Detects a stuck car in two states. Upright, it checks once a second and marks the car
        /// flipped when it is airborne or outside the main area and its rigidbody has fallen
        /// asleep. Flipped, it checks every 0.1 s for recovery; otherwise it counts flip time
        /// toward resurrection while blinking the car's shader every 0.2 s.
        /// </summary>
        private void runFlip()
        {
            if (_isFlip)
            {
                if (_checkFlipTimer >= 0.1f)
                {
                    _checkFlipTimer = 0;
                    // The flip ends if the car is moving again, or if it rests grounded inside the
                    // main area. The return skips the resurrect and blink steps for this frame.
                    if (!controller.myRigidbody.IsSleeping() || (isOnTheGround && IsInTheMainArea()))
                    {
                        resetFlip();
                        return;
                    }
                }
                else
                {
                    _checkFlipTimer += Time.deltaTime;
                }

                if (_flipTimer >= 3)
                {
                    // Reached after 3 s of flip time. Only resetFlip clears _flipTimer, and it
                    // runs through recovery or Reset.
                    GameManager.Instance.ResurrectionPlayer(this, 0);
                }
                else
                {
                    _flipTimer += Time.deltaTime;
                    if (_highLightTimer >= 0.2f)
                    {
                        _highLightTimer = 0;
                        controller.carRenderer.material.shader = (controller.carRenderer.material.shader == controller.carShader) ? GlobalRes.Instance.Shader_HighLight : controller.carShader;
                    }
                    else
                    {
                        _highLightTimer += Time.deltaTime;
                    }
                }
            }
            else
            {
                if (_checkFlipTimer >= 1f)
                {
                    _checkFlipTimer = 0;
                    if (!isOnTheGround || !IsInTheMainArea())
                    {
                        // Requiring sleep means a car that is still rolling or falling is not yet
                        // marked flipped.
                        if (controller.myRigidbody.IsSleeping())
                        {
                            _isFlip = true;
                        }
                    }
                }
                else
                    _checkFlipTimer += Time.deltaTime;
            }
        }

        private void runAnimation()
        {
            if (isOnTheGround && controller.myRigidbody.IsSleeping())
            {
                if (!controller.carAnimation.isPlaying)
                    controller.carAnimation.CrossFade("wait");
            }
            else
            {
                if (controller.carAnimation.isPlaying)
                    controller.carAnimation.Stop();
            }
        }

        private void runScream()
        {
            // A scream needs airtime, a fall faster than 2 units per second, and no Ground-tagged
            // collider anywhere below. Clearing _isCanScream keeps it to one scream until
            // isOnTheGround is set true again.
            if (_isCanScream && !isOnTheGround)
            {
                if (controller.myRigidbody.velocity.y < -2f)
                {
                    if (!IsTheGroundBelow())
                    {
                        _isCanScream = false;
                        OnScream();
                        gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Screams[UnityEngine.Random.Range(0, GlobalRes.Instance.Sound_Screams.Length)], gbb.GetRandomPitch(0.2f));
                    }
                }
            }
        }
        #endregion
        #region public methods
        public static PlayerObject GetPlayerObjectFromCollision(Collision col)
        {
            return GetPlayerObjectFromCollider(col.collider);
        }

        public static PlayerObject GetPlayerObjectFromCollider(Collider col)
        {
            // Returns null unless the collider is tagged Player and has an attached rigidbody. The
            // lookup is made on the rigidbody's object, so a child collider resolves to its car.
            if (!col.CompareTag("Player") || col.attachedRigidbody == null)
                return null;
            return col.attachedRigidbody.GetComponent<PlayerObject>();
        }

        public static NavMeshPath GetNavMeshPath(Vector3 sourcePosition, Vector3 targetPosition)
        {
            NavMeshPath path = new NavMeshPath();
            // Area mask -1 allows every navmesh area. Callers read path.status, where PathComplete
            // means the two points are connected.
            NavMesh.CalculatePath(sourcePosition, targetPosition, -1, path);
            return path;
        }

        public virtual void EnterFrozenBuff()
        {
            // The car is stopped dead before pausing so it does not coast while frozen.
            controller.myRigidbody.velocity = Vector3.zero;
            controller.myRigidbody.angularVelocity = Vector3.zero;
            Pause();
        }

        public virtual void ExitFrozenBuff()
        {
            Play();
        }

        public virtual void EnterGiantBuff()
        {
            controller.myRigidbody.transform.localScale = new Vector3(2f, 2f, 2f);
            controller.myRigidbody.mass = normalMass * 2;
            _currentForwardForce = forwardForce * 2;
            _currentBackwardForce = backwardForce * 2;
            // Steering is quadrupled while the other values are doubled: 80 becomes 320 and
            // backward -30 becomes -60. Values are computed from the base fields, so entering
            // twice does not stack.
            _currentSteeringForce = steeringForce * 4;
        }

        public virtual void ExitGiantBuff()
        {
            controller.myRigidbody.transform.localScale = Vector3.one;
            controller.myRigidbody.mass = normalMass;
            _currentForwardForce = forwardForce;
            _currentBackwardForce = backwardForce;
            _currentSteeringForce = steeringForce;
        }

        public virtual void EnterPowerBuff()
        {
            _currentForwardForce = forwardForce * 2;
        }

        public virtual void ExitPowerBuff()
        {
            _currentForwardForce = forwardForce;
        }

        public virtual void EnterReverseBuff()
        {
            
        }

        public virtual void ExitReverseBuff()
        {
            
        }

        public BuffType GetBuffType()
        {
            if (buff == null) return BuffType.None;
            return buff.ID;
        }

        public void ConstructBuff(BuffBase buff)
        {
            // Exiting the old buff first keeps only one buff held. The buff argument must not be
            // null, because Enter is called on it.
            ReleaseBuff();
            this.buff = buff;
            this.buff.Enter();
        }

        public void ReleaseBuff()
        {
            if (buff != null)
            {
                buff.Exit();
                buff = null;
            }
        }

        public void Play()
        {
            isPause = false;
        }

        public void Pause()
        {
            isPause = true;
        }

        public void SetLastCollisionPlayer(PlayerObject player, float duration = 3)
        {
            _lastCollisionPlayer = player;
            _lastCollisionPlayerTimer = 0;
            _lastCollisionPlayerDuration = duration;
        }

        public bool IsCanCollision()
        {
            // A path from the car's position to itself comes back complete only when that position
            // is on the navmesh. This therefore checks that the car is active and standing on
            // walkable area.
            return controller.myGameObject.activeSelf && GetNavMeshPath(controller.myRigidbody.position, controller.myRigidbody.position).status == NavMeshPathStatus.PathComplete;
        }

        public bool IsInTheMainArea()
        {
            // Complete when a navmesh path links the car to the map's center position, that is,
            // when the car stands on the area connected to the center.
            return GetNavMeshPath(controller.myRigidbody.position, GameManager.Instance.mapManager.centerPosition).status == NavMeshPathStatus.PathComplete;
        }

        public bool IsTheGroundBelow()
        {
            // Starts one unit above the car and keeps every hit within 100 units. The car's own
            // colliders and any objects in between therefore do not hide a Ground collider further
            // down.
            RaycastHit[] hits = Physics.RaycastAll(controller.myRigidbody.position + Vector3.up, Vector3.down, 100);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.CompareTag("Ground")) return true;
            }
            return false;
        }

        public void PlayExpression(ExpressionType type)
        {
            if (_expressionTime < Time.time)
            {
                // After a bubble shows, further calls are dropped for a random 10 to 30 seconds.
                _expressionTime = Time.time + UnityEngine.Random.Range(10, 30f);
                UIGame.CreateUIBubble(this, type);
            }
        }
        #endregion
        #region abstract methods
        public abstract void Init();

        public abstract void FixedTick(float deltaTime);

        public abstract void SetCollisionEnter(Collision col);

        public virtual void OnScream()
        {
            
        }

        /// <summary>
        /// TriggerPoint calls this when the car touches a Boundary, before GameManager.DiePlayer.
        /// </summary>
        public virtual void OnDeath()
        {
            
        }
        #endregion
    }
}
