/*
 * Runs one networked car in a LAN match. Every frame, every copy updates its animation, exhaust
 * and scream effects. Only the copy owned by this client turns key flags into physics force, times
 * who last hit it and detects a car stuck off its wheels. Other copies learn of changes in two
 * ways: Commands that run on the server and usually fan out as ClientRpcs, or four synchronized
 * fields serialized behind a dirty-bit mask. The object joins LANGameManager in Start and leaves
 * it in OnDestroy; the server drives it through Reset, Dispose and collision reports.
 */
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;
using ELROREL.Core;
using Assets.Game.Scripts.Player;
using Assets.Game.Scripts.Player.Person;
using Assets.Game.Scripts.LANGame.LANMap;
using Assets.Game.Scripts.UI;

namespace Assets.Game.Scripts.LANGame.LANPlayer {
	using Debug = UnityEngine.Debug;
	/// <summary>
	/// A NetworkTransform is always attached alongside this component. The Controller fetched in
	/// Awake is read every frame without a null check, so the object needs one as well.
	/// </summary>
	[RequireComponent (typeof (NetworkTransform))]
	[AddComponentMenu ("Game/LANGame/LANPlayer/LANPlayerObject")]
	public class LANPlayerObject : NetworkBehaviour {
		//元件
		private Controller _controller;

		//通訊變數
		[SyncVar]
		public bool active = false;
		[SyncVar]
		public string nickname;
		/// <summary>
		/// Synchronized under dirty bit 4 and sent as a packed unsigned value; CompareScore ranks
		/// players by it.
		/// </summary>
		[SyncVar]
		public int score = 0;

		//駕駛者最後碰撞到的玩家
		private LANPlayerObject _lastCollisionPlayer = null;
		/// <summary>
		/// Seconds spent on the ground since the last-collision player was set;
		/// Rpc_SetLastCollisionPlayer zeroes it.
		/// </summary>
		private float _lastCollisionPlayerTimer = 0;
		/// <summary>
		/// Limit for that count, supplied by whoever set the player; the clearing path passes 3.
		/// </summary>
		private float _lastCollisionPlayerDuration = 0;

		//設定
		public float normalMass = 1f;
		/// <summary>
		/// Compared with the squared speed, so 100 stops forward force at a speed of 10 units per
		/// second (10 × 10 = 100).
		/// </summary>
		public float maxSQRVelocity = 100f;
		/// <summary>
		/// Limit on the absolute yaw rate in radians per second; above it no steering torque is
		/// added.
		/// </summary>
		public float maxSteeringVelocity = 3f;
		public float forwardForce = 60f;
		/// <summary>
		/// Negative, so pushing along the same forward axis drives the car in reverse.
		/// </summary>
		public float backwardForce = -30f;
		public float steeringForce = 80f;

		//同步資訊
		[SyncVar (hook="onIsOnTheGroundUpdate")]
		public bool isOnTheGround = false;
		/// <summary>
		/// Not synchronized: only the owner's runFlip sets it, while Rpc_ResetFlip clears it on
		/// every client.
		/// </summary>
		public bool isFlip = false;

		//翻車
		private float _checkFlipTimer = 0;
		/// <summary>
		/// Seconds since flip mode began; reaching 3 sends a resurrection request.
		/// </summary>
		private float _flipTimer = 0;
		private float _highLightTimer = 0;

		//變數
		private bool _isCanScream = false;

		//方向
		public bool keyLeft = false;
		/// <summary>
		/// These input flags are plain fields, set from outside and cleared by ResetKey; runControl
		/// reads them only on the owning client.
		/// </summary>
		public bool keyRight = false;
		public bool keyUp = false;
		public bool keyDown = false;

		//屬性：元件
		public Controller controller {
			get {
				return _controller;
			}
		}
		//屬性：最後碰撞到的玩家
		public LANPlayerObject lastCollisionPlayer {
			get {
				return _lastCollisionPlayer;
			}
		}

		#region Local

		/// <summary>
		/// Cached once because Update and FixedUpdate read the controller every frame.
		/// </summary>
		private void Awake () {
			//元件
			_controller = GetComponent <Controller> ();
		}

		private void Start () {
			Debuger.Log ("[LANPlayerObject]: Start");

			//把自己註冊到管理員裡
			LANGameManager.AddPlayer (this);

			// Only the owning copy drives the camera and the game UI; remote copies are just
			// registered with the manager.
			if (isLocalPlayer == true) {
				//設定當前的玩家
				LANMapManager.Instance.lanMainCamera.player = this;

				//設定當前的玩家物件
				UILANGame.SetPlayerObject (this);
			}
		}

		/// <summary>
		/// The three visual steps run before the pause check, so animation, exhaust and scream keep
		/// responding while paused.
		/// </summary>
		private void Update () {
			//跑動畫
			runAnimation ();

			//引擎噴射氣流
			runExhausts ();

			//喊叫
			runScream ();

			//如果遊戲暫停則取消如下行為
			if (LANGameManager.IsPause () == true) {
				return ;
			}

			//駕駛者最後碰撞玩家的計時器
			runLastCollisionPlayerTimer ();

			//翻車行為
			runFlip ();
		}

		/// <summary>
		/// Input is applied here because AddRelativeForce and AddRelativeTorque act on the physics
		/// step; pausing freezes driving without touching Update's visuals.
		/// </summary>
		private void FixedUpdate () {
			//如果遊戲暫停則取消如下行為
			if (LANGameManager.IsPause () == true) {
				return ;
			}

			//跑控制訊息
			runControl (getControlInfo ());
		}

		/// <summary>
		/// The other object may be null when it is not a player, and the manager receives it as is.
		/// </summary>
		[ServerCallback]
		private void OnCollisionEnter (Collision col) {
			//如果非伺服器,則停止跑之後的功能
			if (NetworkServer.active == false) {
				return ;
			}

			//玩家物件碰撞時的通知
			LANGameManager.PlayerCollision (this, GetLANPlayerObjectFromCollision (col), col);
		}

		private void OnDestroy () {
			//把自己從管理員裡移掉
			LANGameManager.RemovePlayer (this);
		}

		#endregion

		#region SyncVar Event

		/// <summary>
		/// Clients reach this hook from OnDeserialize, and a host reaches it from the
		/// NetworkisOnTheGround setter. OnDeserialize passes the value here instead of assigning
		/// it, so the next line is what stores it. The setter's hook guard keeps the host path from
		/// re-entering.
		/// </summary>
		private void onIsOnTheGroundUpdate (bool isOnTheGround) {
			NetworkisOnTheGround = isOnTheGround;
			
			//如果現在碰到地面了,則允許喊叫
			if (isOnTheGround == true) {
				// Landing re-arms the one-shot scream that runScream uses on the next fall.
				_isCanScream = true;
			}
		}

		#endregion

		#region Run

		/// <summary>
		/// Only the owner times this, and the count advances only while grounded. With a duration
		/// of 3, a car that spends 2 s airborne and then 3 s on the ground is cleared after those 3
		/// grounded seconds.
		/// </summary>
		private void runLastCollisionPlayerTimer () {
			//如果非本地玩家時,則停止跑後面行為
			if (isLocalPlayer == false) {
				return ;
			}

			//取最後碰撞玩家數值
			if (_lastCollisionPlayer != null && isOnTheGround == true) {
				//如果達到標準時間,則 清除最後碰撞玩家數值
				if (_lastCollisionPlayerTimer > _lastCollisionPlayerDuration) {
					// Clearing goes through the server so every client drops the same reference.
					// The timer keeps its value until that RPC zeroes it.
					CallCmd_SetLastCollisionPlayer (null, 3);
				} else {
					//否則 繼續計算時間
					_lastCollisionPlayerTimer += Time.deltaTime;
				}
			}
		}

		/// <summary>
		/// A flip state machine run only by the owner. Upright, it samples once per second and
		/// marks the car flipped if it is airborne and asleep. Flipped, it checks every 0.1 s
		/// whether the car has woken or landed and asks for a reset. Meanwhile it blinks the
		/// highlight every 0.2 s, and after 3 s it asks the server to resurrect the car with no
		/// delay.
		/// </summary>
		private void runFlip () {
			//如果非本地玩家時,則停止跑後面行為
			if (isLocalPlayer == false) {
				return ;
			}

			if (isFlip == true) {
				//偵測復原平倒
				if (_checkFlipTimer >= 0.1f) {
					//重新計算時間
					_checkFlipTimer = 0;

					//如果車子沒睡著 或 在地上 時
					if (controller.myRigidbody.IsSleeping () == false || isOnTheGround == true) {
						//執行復原翻車
						CallCmd_ResetFlip ();

						// Returning skips the 3 second counter this frame; Rpc_ResetFlip clears
						// every timer when it arrives.
						return ;
					}
				} else {
					_checkFlipTimer += Time.deltaTime;
				}

				//平倒後自動復位
				if (_flipTimer >= 3) {
					//執行復活
					CallCmd_ResurrectionPlayer (0);
				} else {
					_flipTimer += Time.deltaTime;

					//重複顯示高亮顯示
					if (_highLightTimer >= 0.2f) {
						//重新計算時間
						_highLightTimer = 0;

						//更換顯示狀態
						CallCmd_SwitchFlipCarShader ();
					} else {
						// Timers are zeroed rather than reduced when they pass their limit, and
						// the toggling frame adds no time, so toggles come slightly more than 0.2
						// s apart.
						_highLightTimer += Time.deltaTime;
					}
				}
			} else {
				//偵測進入平倒狀態
				if (_checkFlipTimer >= 1) {
					//重新計算時間
					_checkFlipTimer = 0;

					//如果沒接觸到地 且 車子睡著
					if (isOnTheGround == false && controller.myRigidbody.IsSleeping () == true) {
						//進入翻車
						isFlip = true;
					}
				} else {
					// Because the upright check is sampled, a car that comes to rest just after a
					// sample waits up to another second before flipping.
					_checkFlipTimer += Time.deltaTime;
				}
			}
		}

		/// <summary>
		/// Runs on every copy. Exhaust is on only while the car is grounded with an awake
		/// rigidbody, and the flag is written only when it changes.
		/// </summary>
		private void runExhausts () {
			//如果如下條件
			if (isOnTheGround == true && controller.myRigidbody.IsSleeping () == false) {
				//則執行顯示偵噴氣特效
				if (controller.isExhaustsEmit == false) {
					controller.isExhaustsEmit = true;
				}
			} else {
				//則執行關閉偵噴氣特效
				if (controller.isExhaustsEmit == true) {
					controller.isExhaustsEmit = false;
				}
			}


		}

		/// <summary>
		/// Runs on every copy. The idle clip plays only while the car rests on the ground asleep;
		/// any other state stops all clips.
		/// </summary>
		private void runAnimation () {
			//如果如下條件
			if (isOnTheGround == true && controller.myRigidbody.IsSleeping () == true) {
				//則執行動畫
				if (controller.carAnimation.isPlaying == false) {
					controller.carAnimation.CrossFade ("wait");
				}

			} else {
				//則執行停止播放
				if (controller.carAnimation.isPlaying == true) {
					controller.carAnimation.Stop ();
				}
			}
		}

		/// <summary>
		/// Fires at most once per fall. It needs the car off the ground, falling faster than 2
		/// units per second, and no Ground-tagged collider within 100 units below.
		/// </summary>
		private void runScream () {
			//只有可以喊叫 且 不在地面上時,才執行
			if (_isCanScream == true && isOnTheGround == false) {
				//判斷是否快要摔倒
				if (controller.myRigidbody.velocity.y < -2) {
					//如果下方有地則停止
					if (IsTheGroundBelow () == true) {
						// Returning here leaves the scream armed, so the check repeats every frame
						// of the fall.
						return ;
					}

					//允許偵喊叫修正為否
					_isCanScream = false;

					//播放偵音效
					gbb.GetSoundManager.PlayEF (GlobalRes.Instance.Sound_Screams [Random.Range (0, GlobalRes.Instance.Sound_Screams.Length)], gbb.GetRandomPitch (0.2f));
				}
			}
		}

		/// <summary>
		/// Left wins over right and up over down when both are held. With the defaults, left and
		/// right together give steering -80; a direction with no key keeps its initial value.
		/// </summary>
		private ControlInfo getControlInfo () {
			ControlInfo controlInfo = new ControlInfo ();

			//設定方向
			if (keyLeft == true) {
				controlInfo.steering = -steeringForce;
			} else if (keyRight == true) {
				controlInfo.steering = steeringForce;
			}

			//設定前進後退
			if (keyUp == true) {
				controlInfo.forward = forwardForce;
			} else if (keyDown == true) {
				controlInfo.forward = backwardForce;
			}

			return controlInfo;
		}

		//控制移動
		private void runControl (ControlInfo ci) {
			// Only the owner pushes its own rigidbody, and only while grounded, so airborne cars
			// coast. With the defaults, holding up at a speed of 9 (81 < 100) adds a force of 60
			// along the car's forward axis, while at 11 (121) nothing is added.
			if (isLocalPlayer == false) {
				return ;
			}

			//在地板時時
			if (isOnTheGround == true) {
				//如果限制速度為假時
				if (controller.myRigidbody.velocity.sqrMagnitude < maxSQRVelocity && Mathf.Approximately (ci.forward, 0) == false) {
					//執行前進
					controller.myRigidbody.AddRelativeForce (Vector3.forward * ci.forward);
				}

				//如果限制速度為假時 且轉向不等於零時
				if (Mathf.Abs (controller.myRigidbody.angularVelocity.y) < maxSteeringVelocity && Mathf.Approximately (ci.steering, 0) == false) {
					//執行轉向
					controller.myRigidbody.AddRelativeTorque (Vector3.up * ci.steering);
				}
			}
		}

		#endregion

		/// <summary>
		/// 執行重置玩家
		/// </summary>
		/// <param name="position">位置</param>
		/// <param name="rotation">角度</param>
		public void Reset (Vector3 position, Quaternion rotation) {
			// Does nothing outside the server. The active flag goes out through the dirty-bit
			// sync. The three RPCs then restore the pose, clear the last-collision player and end
			// any flip state on every client.
			if (isServer == true) {
				Networkactive = true;

				//復原初始化數值
				CallRpc_Reset (position, rotation);

				//清除最後碰撞玩家數值
				CallRpc_SetLastCollisionPlayer (null, 3);

				//重置翻車判定
				CallRpc_ResetFlip ();
			}
		}

		/// <summary>
		/// 執行拿掉玩家
		/// </summary>
		public void Dispose () {
			if (isServer == true) {
				Networkactive = false;
			}
		}

		/// <summary>
		/// 設定是否在地面上
		/// </summary>
		/// <param name="isOnTheGround">是否在地面上</param>
		public void SetIsOnTheGround (bool isOnTheGround) {
			//如果非本地玩家時,則停止跑後面行為
			if (isLocalPlayer == false) {
				return ;
			}

			// Nothing is stored locally: the flag reaches isOnTheGround only once the server sets
			// the SyncVar, which is immediate on a host.
			CallCmd_SetIsOnTheGround (isOnTheGround);
		}

		/// <summary>
		/// 是否下方有地
		/// </summary>
		/// <returns>是否</returns>
		public bool IsTheGroundBelow () {
			//如果以車子為中心,向下射線 100 米的距離時,有碰撞到地板
			RaycastHit[] rcs = Physics.RaycastAll (controller.myRigidbody.position + Vector3.up, Vector3.down, 100);
			// The ray starts one unit above the body so ground level with the car is still hit.
			// Every hit within 100 units is scanned for a Ground tag, in any order.
			for (int i = 0; i < rcs.Length; i++) {
				//如果是地板,則離開
				if (rcs [i].collider.CompareTag ("Ground") == true) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 重設所有按鍵(方便之後可以做手機控制)
		/// </summary>
		public void ResetKey () {
			//重設所有按鍵
			keyLeft = keyRight = keyUp = keyDown = false;
		}

		/// <summary>
		/// 建立著地特效(大閃光讓鏡頭失靈的效果)
		/// </summary>
		public void BuildHitGroundEffect () {
			//如果落下的速度不慢
			if (controller.myRigidbody.velocity.y < -4) {
				//建立大閃光
				Instantiate (GlobalRes.Instance.Effect_HitGround, controller.myRigidbody.position, Quaternion.identity);
				//播放著陸音效
				gbb.GetSoundManager.PlayEF (GlobalRes.Instance.Sound_HitGround, 1);
			}
		}

		/// <summary>
		/// 執行 玩家死亡
		/// </summary>
		public void Died () {
			//如果非本地玩家時,則停止跑後面行為
			if (isLocalPlayer == false) {
				return ;
			}

			// Only the owning client reports its death; LANGameManager decides the outcome on the
			// server.
			CallCmd_PlayerDied ();
		}

		#region Cmd

		/// <summary>
		/// Command bodies run on the server. A remote client's Call wrapper serializes the
		/// arguments first, and a host calls the body directly.
		/// </summary>
		[Command]
		public void Cmd_ResurrectionPlayer (float delay) {
			LANGameManager.ResurrectionPlayer (this, delay);
		}

		[Command]
		public void Cmd_PlayerDied () {
			LANGameManager.PlayerDied (this);
		}

		[Command]
		public void Cmd_SetIsOnTheGround (bool isOnTheGround) {
			NetworkisOnTheGround = isOnTheGround;
		}

		/// <summary>
		/// The server stores nothing itself; it rebroadcasts to every client, including the sender.
		/// </summary>
		[Command]
		public void Cmd_SetLastCollisionPlayer (GameObject player, float duration) {
			CallRpc_SetLastCollisionPlayer (player, duration);
		}

		[Command]
		public void Cmd_SwitchFlipCarShader () {
			CallRpc_SwitchFlipCarShader ();
		}

		[Command]
		public void Cmd_ResetFlip () {
			CallRpc_ResetFlip ();
		}

		#endregion

		#region Rpc

		/// <summary>
		/// Sets the pose directly on the rigidbody and zeroes both velocities, so the car starts
		/// from rest on every client; keys and the scream flag are reset too.
		/// </summary>
		[ClientRpc]
		public void Rpc_Reset (Vector3 position, Quaternion rotation) {
			//允許偵喊叫修正為是
			_isCanScream = true;

			//重設所有按鍵
			ResetKey ();

			//復原初始化這設定
			controller.myRigidbody.position = position;
			controller.myRigidbody.rotation = rotation;
			controller.myRigidbody.velocity = Vector3.zero;
			controller.myRigidbody.angularVelocity = Vector3.zero;
		}

		/// <summary>
		/// Sent to all clients, but only the client owning this car shakes its camera.
		/// </summary>
		[ClientRpc]
		public void Rpc_ShakeCamera () {
			//如果非本地玩家時,則停止跑後面行為
			if (isLocalPlayer == false) {
				return ;
			}

			//執行鏡頭震動
			LANMapManager.Instance.lanMainCamera.Shake (0.6f);
		}

		/// <summary>
		/// Each client resolves the GameObject back to its component, with null clearing it, and
		/// restarts the ground-time count against the new duration.
		/// </summary>
		[ClientRpc]
		public void Rpc_SetLastCollisionPlayer (GameObject player, float duration) {
			_lastCollisionPlayer = player == null ? null : player.GetComponent<LANPlayerObject> ();
			_lastCollisionPlayerTimer = 0;
			_lastCollisionPlayerDuration = duration;
		}

		/// <summary>
		/// Toggles between the car's own shader and the highlight shader; any other shader is
		/// replaced by the car's own.
		/// </summary>
		[ClientRpc]
		public void Rpc_SwitchFlipCarShader () {
			//設定來源
			controller.carRenderer.material.shader = controller.carRenderer.material.shader == controller.carShader ? GlobalRes.Instance.Shader_HighLight : controller.carShader;
		}

		/// <summary>
		/// Returns every client to the upright state: original shader, isFlip false and all three
		/// timers zeroed, so detection restarts its one second cycle.
		/// </summary>
		[ClientRpc]
		public void Rpc_ResetFlip () {
			//如果來源不一樣
			if (controller.carRenderer.material.shader != controller.carShader) {
				//設定成原先貼圖
				controller.carRenderer.material.shader = controller.carShader;
			}

			//設定 平倒判定為否
			isFlip = false;

			//清空所有計時器
			_checkFlipTimer = 0;
			_flipTimer = 0;
			_highLightTimer = 0;
		}
		
		/// <summary>
		/// Uses AddForce's default ForceMode.Force on every client's copy of the rigidbody.
		/// </summary>
		[ClientRpc]
		public void Rpc_AddForce (Vector3 force) {
			controller.myRigidbody.AddForce (force);
		}

		#endregion

		//取玩家物件:從碰撞器
		public static LANPlayerObject GetLANPlayerObjectFromCollider (Collider col) {
			// Returns null unless the collider is tagged Player and belongs to a rigidbody. The
			// lookup runs on the rigidbody's object, so a child collider maps to its car; a tagged
			// body without the component also gives null.
			if (col.CompareTag ("Player") == false ||col.attachedRigidbody == null) {
				return null;
			}

			return col.attachedRigidbody.GetComponent<LANPlayerObject> ();
		}

		//取玩家物件:從碰撞
		public static LANPlayerObject GetLANPlayerObjectFromCollision (Collision col) {
			return GetLANPlayerObjectFromCollider (col.collider);
		}

		//比對分數:用於排列名次用的方法
		public static int CompareScore (LANPlayerObject a, LANPlayerObject b) {
			// Orders by descending score: scores 10 and 5 return -1, so 10 comes first. Equal
			// scores return 0, leaving their order to the sort.
			if (a.score > b.score) {
				return -1;
			}

			if (a.score < b.score) {
				return 1;
			}

			return 0;
		}

		#region Auto generated by LANPlayerObjectNetworkCCSEditor

		/// <summary>
		/// Message ids, assigned in the static constructor and written into each message. The
		/// receiver uses them to find the matching Invoke method, so both ends need the same
		/// values.
		/// </summary>
		private static int kCmdCmd_ResurrectionPlayer;
		private static int kCmdCmd_PlayerDied;
		private static int kCmdCmd_SetIsOnTheGround;
		private static int kCmdCmd_SetLastCollisionPlayer;
		private static int kCmdCmd_SwitchFlipCarShader;
		private static int kCmdCmd_ResetFlip;
		private static int kRpcRpc_Reset;
		private static int kRpcRpc_ShakeCamera;
		private static int kRpcRpc_SetLastCollisionPlayer;
		private static int kRpcRpc_SwitchFlipCarShader;
		private static int kRpcRpc_ResetFlip;
		private static int kRpcRpc_AddForce;

		/// <summary>
		/// Assigning through these properties sets the field and marks its bit (1, 2, 4 or 8) in
		/// syncVarDirtyBits, which OnSerialize uses to send only changed fields.
		/// </summary>
		public bool Networkactive
		{
			get { return active; }
			set { SetSyncVar(value, ref active, 1u); }
		}
		public string Networknickname
		{
			get { return nickname; }
			set { SetSyncVar(value, ref nickname, 2u); }
		}
		public int Networkscore
		{
			get { return score; }
			set { SetSyncVar(value, ref score, 4u); }
		}
		public bool NetworkisOnTheGround
		{
			get { return isOnTheGround; }
			set {
				// On a host this makes the hook fire when the server changes the value; the guard
				// stops the hook's own assignment back into this property from recursing.
				if (NetworkServer.localClientActive && !syncVarHookGuard)
				{
					syncVarHookGuard = true;
					onIsOnTheGroundUpdate(value);
					syncVarHookGuard = false;
				}
				SetSyncVar(value, ref isOnTheGround, 8u);
			}
		}

		/// <summary>
		/// Each server-side handler checks that a server is running, then reads arguments in the
		/// order its Call method wrote them.
		/// </summary>
		protected static void InvokeCmdCmd_ResurrectionPlayer(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("Command Cmd_ResurrectionPlayer called on client.");
				return;
			}
			((LANPlayerObject)obj).Cmd_ResurrectionPlayer(reader.ReadSingle());
		}

		protected static void InvokeCmdCmd_PlayerDied(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("Command Cmd_PlayerDied called on client.");
				return;
			}
			((LANPlayerObject)obj).Cmd_PlayerDied();
		}

		protected static void InvokeCmdCmd_SetIsOnTheGround(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("Command Cmd_SetIsOnTheGround called on client.");
				return;
			}
			((LANPlayerObject)obj).Cmd_SetIsOnTheGround(reader.ReadBoolean());
		}

		protected static void InvokeCmdCmd_SetLastCollisionPlayer(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("Command Cmd_SetLastCollisionPlayer called on client.");
				return;
			}
			((LANPlayerObject)obj).Cmd_SetLastCollisionPlayer(reader.ReadGameObject(), reader.ReadSingle());
		}

		protected static void InvokeCmdCmd_SwitchFlipCarShader(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("Command Cmd_SwitchFlipCarShader called on client.");
				return;
			}
			((LANPlayerObject)obj).Cmd_SwitchFlipCarShader();
		}

		protected static void InvokeCmdCmd_ResetFlip(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("Command Cmd_ResetFlip called on client.");
				return;
			}
			((LANPlayerObject)obj).Cmd_ResetFlip();
		}

		/// <summary>
		/// Client-side senders stop with a log if no client is active and call the command directly
		/// on a host. Otherwise they write a header, the id, this object's netId and the arguments,
		/// then send on channel 0.
		/// </summary>
		public void CallCmd_ResurrectionPlayer(float delay)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("Command function Cmd_ResurrectionPlayer called on server.");
				return;
			}

			if (isServer)
			{
				Cmd_ResurrectionPlayer(delay);
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			// The second header short is 5 for commands; the RPC senders write 2 there.
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kCmdCmd_ResurrectionPlayer);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(delay);
			SendCommandInternal(networkWriter, 0, "Cmd_ResurrectionPlayer");
		}

		public void CallCmd_PlayerDied()
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("Command function Cmd_PlayerDied called on server.");
				return;
			}

			if (isServer)
			{
				Cmd_PlayerDied();
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kCmdCmd_PlayerDied);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			SendCommandInternal(networkWriter, 0, "Cmd_PlayerDied");
		}

		public void CallCmd_SetIsOnTheGround(bool isOnTheGround)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("Command function Cmd_SetIsOnTheGround called on server.");
				return;
			}

			if (isServer)
			{
				Cmd_SetIsOnTheGround(isOnTheGround);
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kCmdCmd_SetIsOnTheGround);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(isOnTheGround);
			SendCommandInternal(networkWriter, 0, "Cmd_SetIsOnTheGround");
		}

		public void CallCmd_SetLastCollisionPlayer(GameObject player, float duration)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("Command function Cmd_SetLastCollisionPlayer called on server.");
				return;
			}

			if (isServer)
			{
				Cmd_SetLastCollisionPlayer(player, duration);
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kCmdCmd_SetLastCollisionPlayer);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(player);
			networkWriter.Write(duration);
			SendCommandInternal(networkWriter, 0, "Cmd_SetLastCollisionPlayer");
		}

		public void CallCmd_SwitchFlipCarShader()
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("Command function Cmd_SwitchFlipCarShader called on server.");
				return;
			}

			if (isServer)
			{
				Cmd_SwitchFlipCarShader();
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kCmdCmd_SwitchFlipCarShader);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			SendCommandInternal(networkWriter, 0, "Cmd_SwitchFlipCarShader");
		}

		public void CallCmd_ResetFlip()
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("Command function Cmd_ResetFlip called on server.");
				return;
			}

			if (isServer)
			{
				Cmd_ResetFlip();
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kCmdCmd_ResetFlip);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			SendCommandInternal(networkWriter, 0, "Cmd_ResetFlip");
		}

		/// <summary>
		/// Each client-side RPC handler refuses to run without an active client and reads arguments
		/// in its Call method's write order.
		/// </summary>
		protected static void InvokeRpcRpc_Reset(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("RPC Rpc_Reset called on server.");
				return;
			}
			((LANPlayerObject)obj).Rpc_Reset(reader.ReadVector3(), reader.ReadQuaternion());
		}

		protected static void InvokeRpcRpc_ShakeCamera(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("RPC Rpc_ShakeCamera called on server.");
				return;
			}
			((LANPlayerObject)obj).Rpc_ShakeCamera();
		}

		protected static void InvokeRpcRpc_SetLastCollisionPlayer(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("RPC Rpc_SetLastCollisionPlayer called on server.");
				return;
			}
			((LANPlayerObject)obj).Rpc_SetLastCollisionPlayer(reader.ReadGameObject(), reader.ReadSingle());
		}

		protected static void InvokeRpcRpc_SwitchFlipCarShader(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("RPC Rpc_SwitchFlipCarShader called on server.");
				return;
			}
			((LANPlayerObject)obj).Rpc_SwitchFlipCarShader();
		}

		protected static void InvokeRpcRpc_ResetFlip(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("RPC Rpc_ResetFlip called on server.");
				return;
			}
			((LANPlayerObject)obj).Rpc_ResetFlip();
		}

		protected static void InvokeRpcRpc_AddForce(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError ("RPC Rpc_AddForce called on server.");
				return;
			}
			((LANPlayerObject)obj).Rpc_AddForce(reader.ReadVector3());
		}

		/// <summary>
		/// Server-side RPC senders stop with a log if no server is active; otherwise they write the
		/// header, id, netId and arguments, and send on channel 0.
		/// </summary>
		public void CallRpc_Reset(Vector3 position, Quaternion rotation)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("RPC Function Rpc_Reset called on client.");
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kRpcRpc_Reset);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(position);
			networkWriter.Write(rotation);
			SendRPCInternal(networkWriter, 0, "Rpc_Reset");
		}

		public void CallRpc_ShakeCamera()
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("RPC Function Rpc_ShakeCamera called on client.");
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kRpcRpc_ShakeCamera);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			SendRPCInternal(networkWriter, 0, "Rpc_ShakeCamera");
		}

		public void CallRpc_SetLastCollisionPlayer(GameObject player, float duration)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("RPC Function Rpc_SetLastCollisionPlayer called on client.");
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kRpcRpc_SetLastCollisionPlayer);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(player);
			networkWriter.Write(duration);
			SendRPCInternal(networkWriter, 0, "Rpc_SetLastCollisionPlayer");
		}

		public void CallRpc_SwitchFlipCarShader()
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("RPC Function Rpc_SwitchFlipCarShader called on client.");
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kRpcRpc_SwitchFlipCarShader);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			SendRPCInternal(networkWriter, 0, "Rpc_SwitchFlipCarShader");
		}

		public void CallRpc_ResetFlip()
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("RPC Function Rpc_ResetFlip called on client.");
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kRpcRpc_ResetFlip);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			SendRPCInternal(networkWriter, 0, "Rpc_ResetFlip");
		}

		public void CallRpc_AddForce(Vector3 force)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError ("RPC Function Rpc_AddForce called on client.");
				return;
			}

			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)LANPlayerObject.kRpcRpc_AddForce);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(force);
			SendRPCInternal(networkWriter, 0, "Rpc_AddForce");
		}

		/// <summary>
		/// Runs once before the type is first used. It assigns every message id and registers its
		/// handler so incoming messages can be dispatched, then registers the behaviour name with
		/// NetworkCRC.
		/// </summary>
		static LANPlayerObject() {
			LANPlayerObject.kCmdCmd_ResurrectionPlayer = 1279379406;
			NetworkBehaviour.RegisterCommandDelegate(typeof(LANPlayerObject), LANPlayerObject.kCmdCmd_ResurrectionPlayer, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeCmdCmd_ResurrectionPlayer));
			LANPlayerObject.kCmdCmd_PlayerDied = -214408021;
			NetworkBehaviour.RegisterCommandDelegate(typeof(LANPlayerObject), LANPlayerObject.kCmdCmd_PlayerDied, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeCmdCmd_PlayerDied));
			LANPlayerObject.kCmdCmd_SetIsOnTheGround = 265289523;
			NetworkBehaviour.RegisterCommandDelegate(typeof(LANPlayerObject), LANPlayerObject.kCmdCmd_SetIsOnTheGround, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeCmdCmd_SetIsOnTheGround));
			LANPlayerObject.kCmdCmd_SetLastCollisionPlayer = 1353190593;
			NetworkBehaviour.RegisterCommandDelegate(typeof(LANPlayerObject), LANPlayerObject.kCmdCmd_SetLastCollisionPlayer, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeCmdCmd_SetLastCollisionPlayer));
			LANPlayerObject.kCmdCmd_SwitchFlipCarShader = -2100733806;
			NetworkBehaviour.RegisterCommandDelegate(typeof(LANPlayerObject), LANPlayerObject.kCmdCmd_SwitchFlipCarShader, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeCmdCmd_SwitchFlipCarShader));
			LANPlayerObject.kCmdCmd_ResetFlip = -406433962;
			NetworkBehaviour.RegisterCommandDelegate(typeof(LANPlayerObject), LANPlayerObject.kCmdCmd_ResetFlip, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeCmdCmd_ResetFlip));
			LANPlayerObject.kRpcRpc_Reset = -1100410209;
			NetworkBehaviour.RegisterRpcDelegate(typeof(LANPlayerObject), LANPlayerObject.kRpcRpc_Reset, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeRpcRpc_Reset));
			LANPlayerObject.kRpcRpc_ShakeCamera = 1768676123;
			NetworkBehaviour.RegisterRpcDelegate(typeof(LANPlayerObject), LANPlayerObject.kRpcRpc_ShakeCamera, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeRpcRpc_ShakeCamera));
			LANPlayerObject.kRpcRpc_SetLastCollisionPlayer = -1842350037;
			NetworkBehaviour.RegisterRpcDelegate(typeof(LANPlayerObject), LANPlayerObject.kRpcRpc_SetLastCollisionPlayer, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeRpcRpc_SetLastCollisionPlayer));
			LANPlayerObject.kRpcRpc_SwitchFlipCarShader = 1069888872;
			NetworkBehaviour.RegisterRpcDelegate(typeof(LANPlayerObject), LANPlayerObject.kRpcRpc_SwitchFlipCarShader, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeRpcRpc_SwitchFlipCarShader));
			LANPlayerObject.kRpcRpc_ResetFlip = 1752309676;
			NetworkBehaviour.RegisterRpcDelegate(typeof(LANPlayerObject), LANPlayerObject.kRpcRpc_ResetFlip, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeRpcRpc_ResetFlip));
			LANPlayerObject.kRpcRpc_AddForce = 256223098;
			NetworkBehaviour.RegisterRpcDelegate(typeof(LANPlayerObject), LANPlayerObject.kRpcRpc_AddForce, new NetworkBehaviour.CmdDelegate(LANPlayerObject.InvokeRpcRpc_AddForce));
			NetworkCRC.RegisterBehaviour("LANPlayerObject", 0);
		}

		/// <summary>
		/// With forceAll, all four fields are written in fixed order and true is returned.
		/// Otherwise the mask is written once, before the first changed field, followed by each
		/// changed field in bit order. Changing score and isOnTheGround, for example, writes mask
		/// 12, the packed score, then the bool. With nothing dirty, mask 0 is still written and
		/// false is returned.
		/// </summary>
		public override bool OnSerialize(NetworkWriter writer, bool forceAll)
		{
			if (forceAll)
			{
				writer.Write(active);
				writer.Write(nickname);
				// Negative scores survive the round trip: -1 is packed as 4294967295, and the int
				// cast in OnDeserialize turns it back into -1.
				writer.WritePackedUInt32((uint) score);
				writer.Write(isOnTheGround);
				return true;
			}
			bool wroteDirtyBits = false;
			if ((syncVarDirtyBits & 1U) != 0U)
			{
				if (!wroteDirtyBits)
				{
					writer.WritePackedUInt32(syncVarDirtyBits);
					wroteDirtyBits = true;
				}
				writer.Write(active);
			}
			if ((syncVarDirtyBits & 2U) != 0U)
			{
				if (!wroteDirtyBits)
				{
					writer.WritePackedUInt32(syncVarDirtyBits);
					wroteDirtyBits = true;
				}
				writer.Write(nickname);
			}
			if ((syncVarDirtyBits & 4U) != 0U)
			{
				if (!wroteDirtyBits)
				{
					writer.WritePackedUInt32(syncVarDirtyBits);
					wroteDirtyBits = true;
				}
				writer.WritePackedUInt32((uint) score);
			}
			if ((syncVarDirtyBits & 8U) != 0U)
			{
				if (!wroteDirtyBits)
				{
					writer.WritePackedUInt32(syncVarDirtyBits);
					wroteDirtyBits = true;
				}
				writer.Write(isOnTheGround);
			}
			if (!wroteDirtyBits)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
			}
			return wroteDirtyBits;
		}

		/// <summary>
		/// Reads must follow OnSerialize's order exactly. The initial state assigns all four fields
		/// without the hook. Later updates read the mask and only the flagged fields, and the
		/// ground flag goes through onIsOnTheGroundUpdate so landing re-arms the scream.
		/// </summary>
		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
			if (initialState)
			{
				active = reader.ReadBoolean();
				nickname = reader.ReadString();
				score = (int) reader.ReadPackedUInt32();
				isOnTheGround = reader.ReadBoolean();
				return;
			}
			uint dirtyBits = reader.ReadPackedUInt32();
			if ((dirtyBits & 1) != 0)
			{
				active = reader.ReadBoolean();
			}
			if ((dirtyBits & 2) != 0)
			{
				nickname = reader.ReadString();
			}
			if ((dirtyBits & 4) != 0)
			{
				score = (int) reader.ReadPackedUInt32();
			}
			if ((dirtyBits & 8) != 0)
			{
				onIsOnTheGroundUpdate(reader.ReadBoolean());
			}
		}
		#endregion
	}
}
