/*
 * Runs one match as a lazily created singleton component. The flow setter runs the entry routine
 * for each state (Init, Start, Game, Over), and Update sends per-frame work to the current state.
 * Init resets score and lives, starts repeating timers, spawns the person's car and three
 * computers at map spawn points, then moves straight on to Start. Collisions reported through
 * PlayerCollision are merged per pair and resolved in the next Update, and the rigidbody changes
 * they cause are queued for the following FixedUpdate. DiePlayer respawns the person while lives
 * remain, offers one paid revive, or ends the game, and replaces each removed computer after a
 * delay.
 */
using UnityEngine;
using Debuger = ELROREL.Core.Debuger;
using System;
using System.Collections.Generic;
using Assets.Game.Scripts.Player;
using Assets.Game.Scripts.Player.Person;
using Assets.Game.Scripts.Map;
using Assets.Game.Scripts.Item;
using Assets.Game.Scripts.Player.Computer;
using ELROREL.Core;
using Assets.Game.Scripts.UI;
using Assets.Game.Scripts.Effect;
using ELROREL.Core.Tool;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.GameLogicSystem;
using ELROREL.Core.Manager;

namespace Assets.Game.Scripts{
	public class GameManager : MonoBehaviour{
		static private GameObject _GameManagerObject;
		/// <summary>
		/// Creates the host object on first read. Regist adds the GameManager component to this
		/// object.
		/// </summary>
		static public GameObject GameManagerObject
		{
			get{
				if(_GameManagerObject == null){
					_GameManagerObject = new GameObject("[GameManager]");
				}
				return _GameManagerObject;
			}
		}

		static private Camera _MainCamera;
		/// <summary>
		/// Caches Camera.main on first read. Because a destroyed Unity object compares equal to
		/// null, it is looked up again once the cached camera is gone.
		/// </summary>
		static public Camera MainCamera
		{
			get{
				if(_MainCamera == null){
					_MainCamera = Camera.main;
				}
				return _MainCamera;
			}
		}
		
		static private GameManager _Instance;
		/// <summary>
		/// Reading Instance always calls Regist, so it never returns null. _Instance is only set in
		/// Regist, so a GameManager added to a scene some other way is not this instance.
		/// </summary>
		static public GameManager Instance{
			get{
				Regist();
				return _Instance;
			}
		}

		static public void Regist(){
			if(_Instance == null){
				_Instance = GameManagerObject.AddComponent<GameManager>();
			}
		}
		
		public bool isPause;//是否暂停
		public int score;//当前分数
		public int life;//当前命数
		public int lifeAD;//广告续命次数
		public int gameTime;//游戏时间
		/// <summary>
		/// Only ticked by runGame while not paused. Timers registered here stop during a pause and
		/// outside the Game state.
		/// </summary>
		public TimerManager gameTimerManager;//游戏计时管理
		/// <summary>
		/// Every live car. createPlayer adds the person first, so players[0] is the person when
		/// initStart reads it.
		/// </summary>
		public List<PlayerObject> players = new List<PlayerObject>();
		/// <summary>
		/// At most one record per pair of cars per frame. Cleared after runCollisionInfos handles
		/// them.
		/// </summary>
		public List<PlayerToPlayerCollisionInfo> collisionInfos = new List<PlayerToPlayerCollisionInfo>();
		/// <summary>
		/// Run once in the next FixedUpdate, last added first, then cleared.
		/// </summary>
		public List<Action> physicsActions = new List<Action>();
		public MapManager mapManager;
		public Person person;

		private GameFlow _flow;
		/// <summary>
		/// The setter does not store the value itself; each init method sets _flow. Setting Init
		/// cascades into Start within the same call, and a value outside the four cases changes
		/// nothing.
		/// </summary>
		public GameFlow flow{
			get{
				return _flow;
			}
			set{
				switch(value){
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
		/// Expects mapManager to be assigned already. Timers tick at 1 s (best score check and
		/// gameTime), 64 s (unload unused assets) and 5 s (boundary check). createPlayer must run
		/// before the camera setup because it assigns person. isPause stays true until initGame
		/// calls Play.
		/// </summary>
		void initInit(){
			_flow = GameFlow.Init;
			Debuger.Log("[GameManager]:>>>>>>>>>Init");
			isPause = true;
			Time.timeScale = 1;
			score = 0;
			life = 3;
			lifeAD = 1;
			gameTime = 0;
			gameTimerManager = new TimerManager();
			gameTimerManager.Regist((t)=>{
				UIGame.CheckBestScore(score);
				gameTime++;
			},1f, -1);

			gameTimerManager.Regist((t)=>{
				Resources.UnloadUnusedAssets();
			}
			,64, -1);

			gameTimerManager.Regist(checkPlayerOutMaxBoundary,5f, -1);
			
			//注册道具块
			ItemManager.Regist();

			//激怒系统初始化
			AngrySystem.Instance.Init();

			//创建人物
			createPlayer();

			//设置摄像机
			mapManager.cameraManager.player = person;
			mapManager.cameraManager.SetCameraActiveMode(CameraActiveMode.None);

			flow = GameFlow.Start;
		}

		//游戏前系统加载
		void initStart(){
			_flow = GameFlow.Start;
			Debuger.Log("[GameManager]:>>>>>>>>>Start");
			// The loading overlay closes itself when its play callback fires, while UIStart is
			// opened under it with the person's car.
			UILoading ui = gbb.GetUIManager.OpenUI("UILoading").GetComponent<UILoading>();
			ui.Play(1,() =>{
				gbb.GetUIManager.CloseUI(ui.myGameObject);
			});
			gbb.GetUIManager.OpenUI("UIStart").GetComponent<UIStart>().Reset(players[0]);
			mapManager.cameraManager.SetCameraActiveMode(CameraActiveMode.RotateAround);
		}

		//开始游戏
		void initGame(){
			// Play unpauses and sets timeScale to 1, which starts gameTimerManager ticking in
			// runGame.
			_flow = GameFlow.Game;
			Debuger.Log("[GameManager]:>>>>>>>>>Game");
			Play();
			mapManager.cameraManager.SetCameraActiveMode(CameraActiveMode.FollowPlayer);
		}
		
		/// <summary>
		/// gameTimerManager no longer ticks once paused, so the 2 s delay runs on the shared timer
		/// manager. From the tenth finished game on, the result screen has a 50% chance of showing
		/// an interstitial ad.
		/// </summary>
		void initOver(){
			_flow = GameFlow.Over;
			Debuger.Log("[GameManager]:>>>>>>>>>Over");
			UIGame.ShowUIGame();
			isPause = true;
			mapManager.cameraManager.SetCameraActiveMode(CameraActiveMode.None);
			GameLocalDataHelper.Instance.data.games++;
			gbb.GetTimeManager.timerManager.Regist((t)=>{
				UIGame.DestroyUIGame();
				gbb.GetUIManager.OpenUI("UIResult").GetComponent<UIResult>().Reset();
				if(GameLocalDataHelper.Instance.data.games >= 10 && UnityEngine.Random.value >= 0.5f)
				{
					AdsHelper.Instance.ShowInterstitialAd();
				}
			},2f);
		}

		void run(){
			switch(_flow){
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

		void runInit(){}
		void runStart(){}
		/// <summary>
		/// Collision resolution and the anger tick run even while paused; only the game timers
		/// stop.
		/// </summary>
		void runGame(){
			//运行碰撞计算
			runCollisionInfos();

			AngrySystem.Instance.Tick();

			if(isPause){
				return;
			}
			
			gameTimerManager.Update(Time.deltaTime);
		}
		void runOver(){}

		void Update(){
			run ();
		}
		/// <summary>
		/// Physics actions are deferred to FixedUpdate so rigidbody edits happen on the physics
		/// step.
		/// </summary>
		void FixedUpdate(){
			runPhysicsActions();
		}

        public void Play() {
            Time.timeScale = 1;
            isPause = false;
        }

        /// <summary>
        /// Setting timeScale to 0 also stops FixedUpdate, so queued physics actions wait until
        /// Play.
        /// </summary>
        public void Pause() {
            Time.timeScale = 0;
            isPause = true;
        }
	
		public void RegistPhysicsAction(Action callback){
			if(callback != null){
				physicsActions.Add(callback);
			}
		}
		
		/// <summary>
		/// 删除玩家
		/// </summary>
		/// <param name="playerObject">Player object.</param>
		public void DiePlayer(PlayerObject playerObject){
			// Person path: for example, with life 1 the death drops it to 0. If lifeAD is 1 and
			// gold is at least 100, the game pauses and offers a revive for 100 gold; otherwise,
			// or on decline, the flow moves to Over. The person is never removed from players.
			if(playerObject is Person){
				life--;
				GameLocalDataHelper.Instance.data.deaths++;
				UIGame.SetHearts(life);
				playerObject.Release();
				if(life <= 0){
					if(lifeAD > 0 && GameLocalDataHelper.Instance.data.gold >= 100)
					{
						lifeAD--;
						UIGame.HideUIGame();
						Pause();
						gbb.GetUIManager.OpenUI("UIGoldResurrection").GetComponent<UIGoldResurrection>().Reset(()=>{
							GameLocalDataHelper.Instance.data.gold -= 100;
							UIGame.ShowUIGame();
							UIGame.SetHearts(1);
							ResurrectionPlayer(playerObject);
							Play();
						},()=>{
							Play();
							if(flow != GameFlow.Over){
								flow = GameFlow.Over;
							}
						});
					}
					else if(flow != GameFlow.Over){
						flow = GameFlow.Over;
					}
				}
				else{
					ResurrectionPlayer(playerObject);
				}
			}
			else{
				
				// Computer path: a kill is credited only during Game when the last car to hit it
				// was the person. Anger rises only while the person's object is active. A
				// replacement computer is then scheduled.
				if(playerObject.lastCollisionPlayer != null && playerObject.lastCollisionPlayer is Person && flow == GameFlow.Game){
					GameLocalDataHelper.Instance.data.kills++;
					UIGame.CreateUIKillTips();
					ItemManager.Instance.CreateGoldJarCounter();

					if(person.controller.myGameObject.activeSelf){
						AngrySystem.Instance.AngryValueUp();
					}
				}

				if(players.Contains(playerObject)){
					players.Remove(playerObject);
				}
				playerObject.Release();
				GameObject.Destroy(playerObject.controller.myGameObject);
				brushRandomComputer();
			}
		}
		/// <summary>
		/// 玩家复活
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="delay">Delay.</param>
		public void ResurrectionPlayer(PlayerObject player, float delay = 2f){
			// Releases at once; the respawn waits delay seconds of game time. It is then queued
			// for FixedUpdate, 6 units above a random free spawn point with random yaw and zeroed
			// velocities. With no free point it retries after 1 s.
			player.Release();
			gameTimerManager.Regist((t)=>{
				RegistPhysicsAction(()=>{
					
					List<Vector3> brushPoints = getCanUseBrushPlayerPoints();
					if(brushPoints.Count > 0)
					{
						player.Reset();
						Vector3 brushPoint = brushPoints[UnityEngine.Random.Range(0,brushPoints.Count)];
						brushPoint.y += 6;
						player.controller.myRigidbody.position = brushPoint;
						player.controller.myRigidbody.rotation = Quaternion.Euler(Vector3.up * UnityEngine.Random.value * 360f);
						player.controller.myRigidbody.velocity = Vector3.zero;
						player.controller.myRigidbody.angularVelocity = Vector3.zero;

						GameObject.Instantiate(GlobalRes.Instance.Effect_BrushPlayer,brushPoint,Quaternion.identity);
						gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_BrushPlayer);
					}
					else{
						ResurrectionPlayer(player,1f);
					}
				});
			},delay);
		}
		/// <summary>
		/// 碰撞范围内是否有玩家
		/// </summary>
		/// <returns><c>true</c>, if thepoint range was containsed, <c>false</c> otherwise.</returns>
		/// <param name="point">Point.</param>
		/// <param name="radius">Radius.</param>
		public bool ContainsPlayerInThePointRange(Vector3 point,float radius){
			// Compares only x and z. For example, point (0,10,0) and a car at (3,0,0) with radius
			// 3 give a distance of 3, so it returns true.
			Vector2 p = new Vector2(point.x,point.z);
			PlayerObject playerObject;
			for(int i = players.Count - 1; i >= 0; i--){
				playerObject = players[i];
				if(Vector2.Distance(p,new Vector2(playerObject.controller.myRigidbody.position.x,playerObject.controller.myRigidbody.position.z)) <= radius)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 玩家跟玩家碰撞
		/// </summary>
		/// <param name="playerA">Player a.</param>
		/// <param name="playerB">Player b.</param>
		/// <param name="collisionA">Collision a.</param>
		public void PlayerCollision(PlayerObject playerA, PlayerObject playerB,Collision collisionA){
			
			if(playerB == null){
				return;
			}
			// Marks playerB as last hit by playerA. DiePlayer later reads this to credit kills.
			playerB.SetLastCollisionPlayer(playerA,3f);

			bool isContains = false;
			//检查是否已存在碰撞记录
			for(int i = collisionInfos.Count - 1; i >= 0; i--){
				if(collisionInfos[i].ContainsPlayerToPlayerCollisionInfo(playerA,playerB)){
					isContains = true;
					collisionInfos[i].AddPlayerCollisionInfo(playerA,collisionA);
					break;
				}
			}
			//添加新碰撞记录
			if(!isContains){
				PlayerToPlayerCollisionInfo info = new PlayerToPlayerCollisionInfo();
				info.playerA = playerA;
				info.playerB = playerB;
				info.collisionA = collisionA;
				collisionInfos.Add(info);
			}
		}
		/// <summary>
		/// 获取可碰撞玩家
		/// </summary>
		/// <returns>The collision players.</returns>
		public List<PlayerObject> GetCanCollisionPlayers(){
			// Returns players for which IsCanCollision is true, in reverse list order.
			List<PlayerObject> list = new List<PlayerObject>();
			for(int i = players.Count - 1; i >= 0; i--){
				if(players[i].IsCanCollision()){
					list.Add(players[i]);
				}
			}
			return list;
		}

		void runPhysicsActions(){
			for(int i = physicsActions.Count - 1; i >= 0; i--){
				physicsActions[i]();
			}
			physicsActions.Clear();
		}
		void runCollisionInfos(){
			for(int i = collisionInfos.Count - 1; i >= 0; i--){
				calculatePlayerToPlayerCollisionInfo(collisionInfos[i]);
			}
			collisionInfos.Clear();
		}

		/// <summary>
		/// 执行玩家到玩家之间的碰撞
		/// </summary>
		/// <param name="ptp">Ptp.</param>
		void calculatePlayerToPlayerCollisionInfo(PlayerToPlayerCollisionInfo ptp){
			// With anger at its maximum, any collision involving the person triggers the anger
			// operation instead of the normal impact.
			if(AngrySystem.Instance.currentAngryValue == AngrySystem.MAX_ANGRY_VALUE 
				&& (ptp.playerA is Person || ptp.playerB is Person))
			{
				AngrySystem.Instance.OpenAngryOperation();
			}
			else if(ptp.collisionA.relativeVelocity.sqrMagnitude > 10f){//只有高速碰撞才会计算冲击力
				RegistPhysicsAction(()=>{
					//碰撞以后给双方添加碰撞冲击力量
					ptp.playerA.controller.myRigidbody.AddForce(ptp.collisionA.relativeVelocity.normalized * 500f);
					// Each car is pushed 500 units along its own contact's relative velocity
					// direction, applied later in FixedUpdate.
					ptp.playerB.controller.myRigidbody.AddForce(ptp.collisionB.relativeVelocity.normalized * 500f);
				});
				
				gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Collision);

				// The big effect needs playerA's relative speed to reach its maxSQRVelocity, plus
				// a 10% roll. Its color comes from a randomly chosen one of the two cars, and the
				// camera shakes only when the person is involved.
				if(ptp.collisionA.relativeVelocity.sqrMagnitude >= ptp.playerA.maxSQRVelocity && UnityEngine.Random.value < 0.1f)//高速碰撞后可能会爆炸
				{
					GameObject.Instantiate(GlobalRes.Instance.Effect_CollisionBig,ptp.collisionA.contacts[0].point,Quaternion.identity).GetComponent<CarPart>().SetColor((UnityEngine.Random.value < 0.5f ? ptp.playerA : ptp.playerB).controller.mainColor);
					if(ptp.playerA is Person || ptp.playerB is Person)
					{
						mapManager.cameraManager.Shake(0.6f);
					}
				}
				else{
					GameObject.Instantiate(GlobalRes.Instance.Effect_Collision,ptp.collisionA.contacts[0].point,Quaternion.identity);
				}

				//碰撞以后有一定几率出现表情
				setComputerCollisionExpression(ptp.playerA);
				setComputerCollisionExpression(ptp.playerB);
			}
		}

		void setComputerCollisionExpression(PlayerObject playerObject){
			// Only computers react, each with a 10% chance per resolved collision.
			if(playerObject is Computer && UnityEngine.Random.value < 0.1f){
				playerObject.PlayExpression(ExpressionType.Angry);
			}
		}

		/// <summary>
		/// 获取可用刷新点
		/// </summary>
		/// <returns>The can use brush player points.</returns>
		List<Vector3> getCanUseBrushPlayerPoints(){
			// A spawn point counts as free when no car lies within 3 units of it horizontally.
			List<Vector3> points = new List<Vector3>();
			for(int i = 0; i < mapManager.brushPlayerPoints.Length; i++){
				if(!ContainsPlayerInThePointRange(mapManager.brushPlayerPoints[i].position,3f))
				{
					points.Add(mapManager.brushPlayerPoints[i].position);
				}
			}
			return points;
		}

		/// <summary>
		/// 在可刷新处随机刷新电脑
		/// </summary>
		void brushRandomComputer(float delay = 2f){

			// Only spawns while fewer than 4 cars remain, so this path keeps the total at 4. With
			// no free point it retries after 1 s. Each new computer gets a gold jar.
			gameTimerManager.Regist((t)=>{
				if(players.Count < 4){
					List<Vector3> brushPoints = getCanUseBrushPlayerPoints();
					if(brushPoints.Count > 0)
					{
					Vector3 brushPoint = brushPoints[UnityEngine.Random.Range(0,brushPoints.Count)];
					brushPoint.y += 6;
					GameObject brushCar = GameObject.Instantiate(GlobalRes.Instance.Cars[UnityEngine.Random.Range(0,GlobalRes.Instance.Cars.Length)].gameObject,brushPoint,Quaternion.Euler(Vector3.up * UnityEngine.Random.value * 360f));
					Computer comp = brushCar.AddComponent<Computer>();
					setComputerAI(comp);
					comp.Reset();
					players.Add(comp);
					GameObject.Instantiate(GlobalRes.Instance.Effect_BrushPlayer,brushPoint,Quaternion.identity);
					gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_BrushPlayer);

					ItemManager.Instance.CreateGoldJar(comp);
					}
					else{
						brushRandomComputer(1f);
					}
				}
			},delay);
		}

		/// <summary>
		/// 设置电脑AI
		/// </summary>
		/// <param name="comp">Comp.</param>
		void setComputerAI(Computer comp){
			// Difficulty bands by current score: [0,32), [32,64), [64,128), then everything else,
			// including negative scores. For example, score 50 gives mass 0.75 and collision times
			// of 2 to 4.
			if(score >= 0 && score < 32)
			{
				comp.normalMass = 0.5f;
				comp.isNeedDiscoveryItem = false;
				comp.waitMinTime = 2f;
				comp.waitMaxTime = 6f;
				comp.findMinTime = 10f;
				comp.findMaxTime = 15f;
				comp.collisionMinTime = 1f;
				comp.collisionMaxTime = 3f;
			}
			else if(score >= 32 && score < 64)
			{
				comp.normalMass = 0.75f;
				comp.isNeedDiscoveryItem = false;
				comp.waitMinTime = 2f;
				comp.waitMaxTime = 6f;
				comp.findMinTime = 10f;
				comp.findMaxTime = 15f;
				comp.collisionMinTime = 2f;
				comp.collisionMaxTime = 4f;
			}
			else if(score >= 64 && score < 128)
			{
				comp.normalMass = 1.0f;
				comp.isNeedDiscoveryItem = true;
				comp.waitMinTime = 2f;
				comp.waitMaxTime = 4f;
				comp.findMinTime = 10f;
				comp.findMaxTime = 30f;
				comp.collisionMinTime = 3f;
				comp.collisionMaxTime = 6f;
			}
			else{
				comp.normalMass = 1.0f;
				comp.isNeedDiscoveryItem = true;
				comp.waitMinTime = 2f;
				comp.waitMaxTime = 4f;
				comp.findMinTime = 10f;
				comp.findMaxTime = 30;
				comp.collisionMinTime = 5f;
				comp.collisionMaxTime = 10f;
			}
		}
		
		void createPlayer(){
			int id = GetSelectCarID();
			// Uses spawn points 0 to 3, one for the person and three for computers, so the map
			// needs at least four.
			GameObject playerCar = GameObject.Instantiate(GlobalRes.Instance.Cars[id].gameObject,mapManager.brushPlayerPoints[0].position,Quaternion.Euler(mapManager.brushPlayerPoints[0].eulerAngles));
			Person p = playerCar.AddComponent<Person>();
			p.Reset();
			players.Add(p);
			person = p;

			createComputer(1);
			createComputer(2);
			createComputer(3);
		}

		void createComputer(int index){
			GameObject computerCar = GameObject.Instantiate(GlobalRes.Instance.Cars[UnityEngine.Random.Range(0,GlobalRes.Instance.Cars.Length)].gameObject,mapManager.brushPlayerPoints[index].position,Quaternion.Euler(mapManager.brushPlayerPoints[index].eulerAngles));
			Computer comp = computerCar.AddComponent<Computer>();
			setComputerAI(comp);
			comp.Reset();
			players.Add(comp);
		}
		
		void checkPlayerOutMaxBoundary(Timer t){
			// Iterates backwards because DiePlayer can remove the current computer from players.
			// The check is squared distance from the world origin.
			for(int i = players.Count - 1; i >= 0; i--){//有些玩家最初会有初速度，因而离开刷新点位置比较远，我们只检查他们是否超过了最大边界
				if(players[i].controller.myRigidbody.position.sqrMagnitude >= MapManager.SQR_MAX_BOUNDARY)
				{
					DiePlayer(players[i]);
				}
			}
		}

		static public int GetSelectCarID(){
			int id = GameLocalDataHelper.Instance.data.selectCarID;
			// An out-of-range selectCarID falls back to a random owned car. For example, id 7 with
			// 5 cars picks from ownedCarIDs.
			if(id < GlobalRes.Instance.Cars.Length && id >= 0){
				return id;
			}
			else{
				return GameLocalDataHelper.Instance.data.ownedCarIDs[UnityEngine.Random.Range(0,GameLocalDataHelper.Instance.data.ownedCarIDs.Count)];
			}
		}
		
		static public void LoadScene(){
			// Loads a random map scene once the loading overlay finishes its play.
			gbb.GetUIManager.OpenUI("UILoading").GetComponent<UILoading>().Play(0,()=>{
				LoadHelper.LoadScene(GlobalRes.Instance.Maps[UnityEngine.Random.Range(0,GlobalRes.Instance.Maps.Length)].sceneName);
			});
		}
		
		void OnDestroy(){
			// Removes the match timers and anger state, and empties both queues so no deferred
			// work outlives this object.
			if(gameTimerManager != null){
				gameTimerManager.RemoveAll();
			}
			AngrySystem.Instance.Dispose();
			collisionInfos.Clear();
			physicsActions.Clear();
		}
	}
}
