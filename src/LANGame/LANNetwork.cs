/*
 * Runs a LAN session from the lobby. Host starts a discovery broadcast, and when its callback
 * runs, it listens on port 7777 and connects a local client. Join stops discovery and connects a
 * new client to the given address. Both paths then call begin, which marks the manager running,
 * keeps it across scene loads, notifies the caller and loads the arena. While running, Update
 * gives server connections cars, tracked in _cars by connection id. Stop clears this state and
 * shuts networking down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using ELROREL.Core;
using ELROREL.Core.Tool;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.LANGame.LANMap;
using Assets.Game.Scripts.LANGame.LANPlayer;
using Assets.Game.Scripts.Map;
using Assets.Game.Scripts.Moudel;
using Assets.Game.Scripts.UI;

namespace Assets.Game.Scripts.LANGame
{
    /// <summary>
    /// The lobby scene's manager: starts the LAN screen, hosts or joins a game, loads the LAN arena
    /// and gives every connected device a car. It stays alive through the arena until the player
    /// leaves.
    /// </summary>
    [AddComponentMenu("Game/LANGame/LANNetwork")]
    public class LANNetwork : MonoBehaviour
    {
        public const string LAN_ARENA_SCENE = "lan_arena";
        public const int PORT = 7777;

        private static LANNetwork _Instance;
        public static LANNetwork Instance
        {
            get { return _Instance; }
        }

        public LANDiscovery discovery;

        /// <summary>
        /// Set while Host waits for its broadcast callback; Stop clears it to cancel that start.
        /// </summary>
        private bool _isStarting;
        private bool _isRunning;
        private readonly Dictionary<int, LANPlayerObject> _cars = new Dictionary<int, LANPlayerObject>();

        private void Awake()
        {
            _Instance = this;
        }

        private void Start()
        {
            // Each lobby flag is cleared before it is acted on, so it applies to one lobby start
            // only.
            if (LobbyMoudel.IsNeedLoadingPlayExit)
            {
                LobbyMoudel.IsNeedLoadingPlayExit = false;
                UILoading ui = gbb.GetUIManager.OpenUI("UILoading").GetComponent<UILoading>();
                ui.Play(1, () =>
                {
                    gbb.GetUIManager.CloseUI(ui.myGameObject);
                });
            }
            if (LobbyMoudel.IsNeedRunUILogic)
            {
                LobbyMoudel.IsNeedRunUILogic = false;
                gbb.GetUIManager.OpenUI("UILAN").GetComponent<UILAN>().Reset();
            }
        }

        private void Update()
        {
            if (_isRunning)
            {
                spawnNextCar();
            }
        }

        /// <summary>
        /// Broadcasts the game, then starts the server with this device's client and loads the arena.
        /// </summary>
        public void Host(Action onStarted)
        {
            _isStarting = true;
            discovery.StartBroadcast(null, () =>
            {
                // If Stop ran while the broadcast was starting, the callback stops discovery and
                // opens no server.
                if (!_isStarting)
                {
                    discovery.Stop();
                    return;
                }
                _isStarting = false;
                NetworkServer.Listen(PORT);
                ClientScene.ConnectLocalServer();
                begin(onStarted);
            }, msg => { gbb.GetUIManager.Tips(msg); });
        }

        public void Join(string address, Action onStarted)
        {
            discovery.Stop();
            new NetworkClient().Connect(address, PORT);
            begin(onStarted);
        }

        private void begin(Action onStarted)
        {
            _isRunning = true;
            // The manager and its network state must survive the arena load; Leave is what removes
            // it.
            DontDestroyOnLoad(gameObject);
            if (onStarted != null)
            {
                onStarted();
            }
            // onStarted runs before the load is requested, so the lobby panel closes first.
            LoadHelper.LoadScene(LAN_ARENA_SCENE);
        }

        /// <summary>
        /// Stops broadcasting, listening, the server and the client; the object stays.
        /// </summary>
        public void Stop()
        {
            _isStarting = false;
            _isRunning = false;
            // Clearing the car table lets a later session spawn cars for reused connection ids.
            _cars.Clear();
            discovery.Stop();
            NetworkServer.Shutdown();
            NetworkClient.ShutdownAll();
        }

        /// <summary>
        /// Stops everything and removes the manager, which outlives the lobby scene once started.
        /// </summary>
        public void Leave()
        {
            Stop();
            Destroy(gameObject);
        }

        /// <summary>
        /// At most one car a frame, so the next one sees the last one on its spawn point.
        /// </summary>
        private void spawnNextCar()
        {
            // Both arena managers exist only after the arena scene has loaded and run Awake; until
            // then each frame returns at once.
            if (LANMapManager.Instance == null || LANGameManager.Instance == null)
            {
                return;
            }
            foreach (NetworkConnection conn in NetworkServer.connections)
            {
                if (_cars.ContainsKey(conn.connectionId))
                {
                    continue;
                }
                BrushPoint point = getFreeBrushPoint();
                // With every spawn point occupied, the method gives up for this frame and retries
                // on the next.
                if (point == null)
                {
                    return;
                }
                Quaternion rotation = Quaternion.Euler(point.eulerAngles);
                GameObject[] prefabs = GlobalRes.Instance.LAN_Cars;
                // The prefab is picked by connection id modulo the prefab count: with 3 prefabs,
                // id 4 gets prefab 1.
                GameObject go = Instantiate(prefabs[conn.connectionId % prefabs.Length], point.position, rotation);
                LANPlayerObject player = go.GetComponent<LANPlayerObject>();
                // Connection 0 is named with this device's saved nickname; every other connection
                // is named by its address.
                player.Networknickname = conn.connectionId == 0 ? GameLocalDataHelper.Instance.data.nickname : conn.address;
                NetworkServer.AddPlayerForConnection(conn, go, 0);
                player.Reset(point.position, rotation);
                // Recording the car by connection id stops later frames from spawning a second car
                // for it.
                _cars[conn.connectionId] = player;
                return;
            }
        }

        private BrushPoint getFreeBrushPoint()
        {
            List<BrushPoint> points = new List<BrushPoint>();
            foreach (BrushPoint point in LANMapManager.Instance.brushPlayerPoints)
            {
                // A point counts as free when no player is within 3 units of it.
                if (!LANGameManager.Instance.ContainsPlayerInThePointRange(point.position, 3))
                {
                    points.Add(point);
                }
            }
            // Random.Range with ints excludes the upper bound: with 3 free points it returns index
            // 0, 1 or 2.
            return points.Count > 0 ? points[UnityEngine.Random.Range(0, points.Count)] : null;
        }

        private void OnDestroy()
        {
            // The static is cleared only if it still points here, so a newer instance set in its
            // own Awake is kept.
            if (_Instance == this)
            {
                _Instance = null;
            }
        }
    }
}
