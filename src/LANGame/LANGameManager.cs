/*
 * Runs one timed LAN match on the server and tells clients what happened through RPCs. Setting
 * `flow` triggers an init method. Init registers repeating timers, then steps through Start into
 * Game in the same call. While unpaused, `Update` feeds frame time to `gameTimerManager`, which
 * drives the countdown, the boundary check and asset unloading. Player collisions reported through
 * `PlayerCollision` are queued in `collisionInfos`, turned into force actions in `physicsActions`,
 * and both queues are drained each `FixedUpdate`. Deaths award a point to the last player who
 * collided and schedule a respawn at a free spawn point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using ELROREL.Core.Manager;

using Assets.Game.Scripts.LANGame.LANMap;
using Assets.Game.Scripts.LANGame.LANPlayer;
using Assets.Game.Scripts.UI;

namespace Assets.Game.Scripts.LANGame
{
	/// <summary>
	/// The static members reach the scene's manager through `_Instance`, which `Awake` sets, so
	/// they work only after that has run.
	/// </summary>
	[AddComponentMenu("Game/LANGame/LANGameManager")]
	public class LANGameManager : NetworkBehaviour
	{
        public const int GAME_DURATION = 180; // 游戏时长(单位:秒)
        private static Camera _MainCamera;
        /// <summary>
        /// Caches `Camera.main` on first use and looks it up again once the cached camera is
        /// destroyed, because Unity reports a destroyed object as null.
        /// </summary>
        public static Camera MainCamera
        {
            get
            {
                if (_MainCamera == null)
                {
                    _MainCamera = Camera.main;
                }
                return _MainCamera;
            }
        }

		private static LANGameManager _Instance;
		public static LANGameManager Instance
		{
			get
			{
				return _Instance;
			}
		}

        /// <summary>
        /// Holds the countdown, boundary and unload timers, plus the delayed respawns. It advances
        /// only inside `runGame`, so pausing freezes all of them together.
        /// </summary>
        public TimerManager gameTimerManager = new TimerManager();

        /// <summary>
        /// Static, so it is shared by every manager instance and survives scene objects until
        /// `OnDestroy` clears it.
        /// </summary>
        public static List<LANPlayerObject> players = new List<LANPlayerObject>(); // cache players
        public List<PlayerToPlayerCollisionInfo> collisionInfos = new List<PlayerToPlayerCollisionInfo>(); // collision info between players
        public List<Action> physicsActions = new List<Action>(); // physics for Server to excute on FixedUpdate()

        /// <summary>
        /// Synced to clients, and also read by the static `IsPause` helper.
        /// </summary>
        [SyncVar] public bool isPause;
        [SyncVar(hook = "onGameTimerUpdate")] public int gameTimer; // 游戏倒计时(单位:秒)
        private GameFlow _flow;
        /// <summary>
        /// Each assignment of a new value runs the matching init method, and that method stores
        /// `_flow` itself. Assigning the current value does nothing.
        /// </summary>
        public GameFlow flow
        {
            get { return _flow; }
            set
            {
                if (_flow == value)
                {
                    return;
                }
                switch (value)
                {
                    case GameFlow.Init:
                        initInit();
                        break;
                    case GameFlow.Start:
                        initStart();
                        break;
                    case GameFlow.Game:
                        initGame();
                        break;
                    case GameFlow.Over:
                        initOver();
                        break;
                }
            }
        }

        /// <summary>
        /// Runs on the server only. It resets the countdown to `GAME_DURATION` while paused and
        /// registers the match timers. It then sets `flow` to Start, which in turn sets it to Game,
        /// so the whole chain finishes in this call.
        /// </summary>
        private void initInit()
        {
            _flow = GameFlow.Init;
            ELROREL.Core.Debuger.Log("[LANGameManager]:initInit");
            isPause = true;
            gameTimer = GAME_DURATION;
            // Counts down once per callback. From 180, the 180th callback reaches 0 and ends the
            // match by switching to Over.
            gameTimerManager.Regist(delegate (Timer t)
            {
                gameTimer--;
                if (gameTimer <= 0)
                {
                    this.flow = GameFlow.Over;
                }
            }
            , 1, -1);
            gameTimerManager.Regist(checkPlayerOutMaxBoundary, 5, -1);
            gameTimerManager.Regist(delegate (Timer t)
            {
                Rpc_UnloadUnusedAssets();
            }
            , 64, -1);
            this.flow = GameFlow.Start;
        }

        private void initStart()
        {
            _flow = GameFlow.Start;
            ELROREL.Core.Debuger.Log("[LANGameManager]:initStart");
            this.flow = GameFlow.Game;
        }

        private void initGame()
        {
            _flow = GameFlow.Game;
            ELROREL.Core.Debuger.Log("[LANGameManager]:initGame");
            isPause = false;
        }

        /// <summary>
        /// Pauses the match, which stops all `gameTimerManager` timers. It sorts a copy of
        /// `players` with `CompareScore`, so the shared list keeps its order. It then sends
        /// parallel arrays in which `nicknames[i]` matches `scores[i]`.
        /// </summary>
        private void initOver()
        {
            _flow = GameFlow.Over;
            ELROREL.Core.Debuger.Log("[LANGameManager]:initOver");
            isPause = true;
            string[] nicknames = new string[players.Count];
            string[] scores = new string[nicknames.Length];
            var sortedPlayers = new List<LANPlayerObject>(players);
            sortedPlayers.Sort(LANPlayerObject.CompareScore);
            for (int i = 0; i < nicknames.Length; i++)
            {
                nicknames[i] = sortedPlayers[i].nickname;
                scores[i] = sortedPlayers[i].score.ToString();
            }
            this.Rpc_GameOver(nicknames, scores);
        }

        /// <summary>
        /// Dispatches per frame on `_flow`. Only the Game state does work, so the timers run in
        /// that state alone.
        /// </summary>
        private void run()
        {
            switch (_flow)
            {
                case GameFlow.Init:
                    runInit();
                    break;
                case GameFlow.Start:
                    runStart();
                    break;
                case GameFlow.Game:
                    runGame();
                    break;
                case GameFlow.Over:
                    runOver();
                    break;
            }
        }
        private void runInit() { }
        private void runStart() { }
        /// <summary>
        /// Skipping the update while paused keeps countdown and respawn timers from advancing.
        /// </summary>
        private void runGame()
        {
            if (isPause) return;
            gameTimerManager.Update(Time.deltaTime);
        }
        private void runOver() { }

        private void Awake()
        {
            ELROREL.Core.Debuger.Log("[LANGameManager]: Awake");
            _Instance = this;
        }

        private void Start()
        {
            ELROREL.Core.Debuger.Log("[LANGameManager]: Start");
            // Only the server starts the flow. Clients learn the match state through the synced
            // fields and RPCs.
            if (isServer)
            {
                this.flow = GameFlow.Init;
            }
        }

        /// <summary>
        /// `ServerCallback` makes this do nothing on clients, so the flow runs once, on the server.
        /// </summary>
        [ServerCallback]
        private void Update()
        {
            run();
        }

        [ServerCallback]
        private void FixedUpdate()
        {
            runCollisionInfos();
            runPhysicsActions();
        }

        /// <summary>
        /// Empties the static player cache so the next match does not start with stale entries.
        /// </summary>
        private void OnDestroy()
        {
            players.Clear();
        }

        #region-游戏逻辑 Main Logic of GameMode
        /// <summary>
        /// With a SyncVar hook, the client receives the new value here and must store it itself for
        /// `gameTimer` to update.
        /// </summary>
        private void onGameTimerUpdate(int timer)
        {
            this.gameTimer = timer;
        }
        // 单帧物体模拟动作数据
        private void runPhysicsActions()
        {
            // Runs the queue in reverse and then clears it. Each action therefore runs exactly
            // once per physics step.
            for (int i = physicsActions.Count - 1; i >= 0; i--)
            {
                physicsActions[i]();
            }
            physicsActions.Clear();
        }
        // 单帧分析碰撞数据
        private void runCollisionInfos()
        {
            for (int i = collisionInfos.Count - 1; i >= 0; i--)
            {
                calculatePlayerToPlayerCollisionInfo(collisionInfos[i]);
            }
            collisionInfos.Clear();
        }
        /// <summary>
        /// Ignores slow or broken pairs. For example, a relative velocity of (3,0,1) has a squared
        /// magnitude of 10 and is skipped, while (3,0,2) gives 13 and counts.
        /// </summary>
        private void calculatePlayerToPlayerCollisionInfo(PlayerToPlayerCollisionInfo ptp)
        {
            if (ptp.collisionA.relativeVelocity.sqrMagnitude > 10
                && ptp.playerA != null && ptp.playerB != null)
            {
                // Queues a push of fixed strength 500 along each side's relative velocity
                // direction. It checks both players again because they may be gone by the time the
                // queue runs.
                RegistPhysicsAction(delegate
                {
                    if (ptp.playerA != null && ptp.playerB != null)
                    {
                        ptp.playerA.Rpc_AddForce(ptp.collisionA.relativeVelocity.normalized * 500);
                        ptp.playerB.Rpc_AddForce(ptp.collisionB.relativeVelocity.normalized * 500);
                    }
                }
                );
                // A big crash needs playerA's squared speed to reach its `maxSQRVelocity`, and
                // then it still happens only one time in ten.
                bool isBigCrash = ptp.collisionA.relativeVelocity.sqrMagnitude >= ptp.playerA.maxSQRVelocity
                    && UnityEngine.Random.value < .1f;
                if (isBigCrash)
                {
                    ptp.playerA.Rpc_ShakeCamera();
                    ptp.playerB.Rpc_ShakeCamera();
                }
                // Every counted collision plays an effect at the first contact point. The color
                // comes from one of the two players, picked with even odds.
                Rpc_BuildCrashEffect(isBigCrash, ptp.collisionA.contacts[0].point, (UnityEngine.Random.value < .5f ? ptp.playerA : ptp.playerB).controller.mainColor);
            }
        }

        // 可用的刷子位置
        private List<Vector3> getCanUseBrushPlayerPoints()
        {
            List<Vector3> points = new List<Vector3>();
            // Keeps only the spawn points with no active player within 3 units on the horizontal
            // plane.
            for (int i = 0; i < LANMapManager.Instance.brushPlayerPoints.Length; i++)
            {
                if (!ContainsPlayerInThePointRange(LANMapManager.Instance.brushPlayerPoints[i].position, 3))
                {
                    points.Add(LANMapManager.Instance.brushPlayerPoints[i].position);
                }
            }
            return points;
        }

        // 检查玩家离中心点范围
        private void checkPlayerOutMaxBoundary(Timer t)
        {
            // Runs as a repeating timer callback. Any active player whose rigidbody reaches the
            // squared boundary distance from the origin is handled as a death. Comparing squared
            // lengths avoids a square root.
            for (int i = players.Count - 1; i >= 0; i--)
            {
                if (players[i].active)
                {
                    // Players 1000 units or more from the world origin are counted as dead.
                    if (players[i].controller.myRigidbody.position.sqrMagnitude >= Map.MapManager.SQR_MAX_BOUNDARY)
                    {
                        PlayerDied(players[i]);
                    }
                }
            }
        }
        #endregion

        #region-外部调用API-APIs for outside
        // 服务器专用 物理实例线程专用
        [Server]
        public void RegistPhysicsAction(Action callback)
        {
            // Null callbacks are dropped, so `runPhysicsActions` can call every entry without
            // checking.
            if (callback != null)
            {
                physicsActions.Add(callback);
            }
        }

        // 是否在指定范围内有存活的玩家--服务器专用
        public bool ContainsPlayerInThePointRange(Vector3 point, float radius)
        {
            // Height is ignored. For example, point (0,5,0) and a player at (2,0,2) are about 2.83
            // apart on the XZ plane, so a radius of 3 returns true.
            var p = new Vector2(point.x, point.z);
            LANPlayerObject playerObject;
            for (int i = players.Count - 1; i >= 0; i--)
            {
                playerObject = players[i];
                if (playerObject.active)
                {
                    if (Vector2.Distance(p, new Vector2(playerObject.controller.myRigidbody.position.x, playerObject.controller.myRigidbody.position.z)) <= radius)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [ClientRpc] // 在指定坐标刷地
        public void Rpc_BuildBrushEffect(Vector3 position)
        {
            // Runs on every client and spawns the spawn-point effect and sound at the position the
            // server chose.
            Instantiate(GlobalRes.Instance.Effect_BrushPlayer, position, Quaternion.identity);
            ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_BrushPlayer);
        }
        [ClientRpc] // 碰撞时候特效
        public void Rpc_BuildCrashEffect(bool isBigCrash, Vector3 position, Color blockColor)
        {
            ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Collision);
            // A big crash uses the large effect tinted with the color chosen on the server.
            // Otherwise the plain collision effect is spawned.
            if (isBigCrash)
            {
                var effect = Instantiate(GlobalRes.Instance.Effect_CollisionBig, position, Quaternion.identity);
                effect.GetComponent<Effect.CarPart>().SetColor(blockColor);
            }
            else
            {
                Instantiate(GlobalRes.Instance.Effect_Collision, position, Quaternion.identity);
            }
        }

        [ClientRpc]
        public void Rpc_UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }

        [ClientRpc]
        public void Rpc_GameOver(string[] nicknames, string[] scores)
        {
            ELROREL.Core.Debuger.Log("[LANGameManager]: GameOver");
            string myNickname = string.Empty;
            // Looks for this client's own player to find its nickname. If none is found, the
            // nickname stays empty.
            for (int i = players.Count - 1; i >= 0; i--)
            {
                if (players[i].isLocalPlayer)
                {
                    myNickname = players[i].nickname;
                    break;
                }
            }
            UILANGame.DestroyUILANGame();
            // Replaces the in-game UI with the result screen and passes the server's arrays in
            // their sorted order.
            ELROREL.Core.gbb.GetUIManager.OpenUI("UILANResult").GetComponent<UILANResult>().Reset(nicknames, scores, myNickname);
        }
        #endregion

        #region-静态函数-Static Funcs
        public static bool IsPause()
        {
            // With no manager present, the game counts as paused.
            if (_Instance == null) return true;
            return _Instance.isPause;
        }
        public static void AddPlayer(LANPlayerObject playerObject)
        {
            // Duplicate adds are ignored, so each player gets only one UI entry.
            if (players.Contains(playerObject)) return;
            players.Add(playerObject);
            UILANGame.CreateUILANPlayer(playerObject);
        }
        public static void RemovePlayer(LANPlayerObject playerObject)
        {
            players.Remove(playerObject);
        }
        // 玩家碰撞事件
        public static void PlayerCollision(LANPlayerObject playerA, LANPlayerObject playerB, Collision collisionA)
        {
            // Reports are accepted only during Game, so collisions during setup or after the match
            // are dropped.
            if (_Instance == null || playerB == null) return;
            if (_Instance.flow != GameFlow.Game) return;
            // Records playerA as the last collider of playerB with the value 3. `PlayerDied` later
            // reads this to award a kill.
            playerB.Rpc_SetLastCollisionPlayer(playerA.controller.myGameObject, 3);
            bool addLastCollisionInfo = false;
            // A pair already queued in this physics step gets the new collision merged into its
            // existing entry, so the pair is handled once.
            for (int i = _Instance.collisionInfos.Count - 1; i >= 0; i--)
            {
                if (_Instance.collisionInfos[i].ContainsPlayerToPlayerCollisionInfo(playerA, playerB))
                {
                    addLastCollisionInfo = true;
                    _Instance.collisionInfos[i].AddPlayerCollisionInfo(playerA, collisionA);
                    break;
                }
            }
            // Otherwise a new entry is created with playerA's side of the contact.
            if (addLastCollisionInfo == false)
            {
                PlayerToPlayerCollisionInfo collisionInfo = new PlayerToPlayerCollisionInfo();
                collisionInfo.playerA = playerA;
                collisionInfo.playerB = playerB;
                collisionInfo.collisionA = collisionA;
                _Instance.collisionInfos.Add(collisionInfo);
            }
        }
        // 玩家死亡事件
        public static void PlayerDied(LANPlayerObject player)
        {
            // Without a manager, no score is given and no respawn is scheduled.
            if (_Instance == null) return;
            // 击杀增加1分
            if (player.lastCollisionPlayer != null && player.lastCollisionPlayer.active)
                player.lastCollisionPlayer.score += 1;
            // 2秒后复活
            ResurrectionPlayer(player, 2);
        }
        // 玩家复活事件
        public static void ResurrectionPlayer(LANPlayerObject player, float delay = 2)
        {
            if (_Instance == null) return;
            // The player is disposed now, and the respawn waits `delay` seconds of unpaused game
            // time on `gameTimerManager`.
            player.Dispose();
            _Instance.gameTimerManager.Regist(delegate (Timer timer)
            {
                // When the timer fires, the respawn is queued as a physics action so that it runs
                // in `FixedUpdate`.
                _Instance.RegistPhysicsAction(delegate
                {
                    if (player != null)
                    {
                        var brushPoints = _Instance.getCanUseBrushPlayerPoints();
                        // If no spawn point is free because players stand near every point, the
                        // respawn is tried again after 1 second.
                        if (brushPoints.Count > 0)
                        {
                            // The upper bound of the integer `Random.Range` is exclusive. With 4
                            // free points, the index is 0 to 3.
                            var position = brushPoints[UnityEngine.Random.Range(0, brushPoints.Count)];
                            // The player reappears 6 units above the point, turned to a random
                            // heading between 0 and 360 degrees.
                            position.y += 6;
                            var rotation = Quaternion.Euler(Vector3.up * UnityEngine.Random.value * 360);
                            player.Reset(position, rotation);
                            _Instance.Rpc_BuildBrushEffect(position);
                        }
                        else
                        {
                            ResurrectionPlayer(player, 1);
                        }
                    }
                }
                );
            }
            , delay);
        }
        // 游戏剩余时间
        public static int GetGameTime()
        {
            // Without a manager, the full 180-second duration is returned.
            if (_Instance == null) return GAME_DURATION;
            return _Instance.gameTimer;
        }
        #endregion
	}
}
