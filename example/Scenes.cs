// The host's scenes: what Unity's scene files would hold, built by code when SceneManager loads them.
using UnityEngine;
using UnityEngine.AI;
using Assets.Game.Scripts;
using Assets.Game.Scripts.LANGame;
using Assets.Game.Scripts.LANGame.Hook;
using Assets.Game.Scripts.LANGame.LANMap;
using Assets.Game.Scripts.Map;
using Assets.Game.Scripts.Map.BombObject;
using Assets.Game.Scripts.Map.FlyObject;
using Assets.Game.Scripts.Map.Group;
using Assets.Game.Scripts.Map.MapExtend;

namespace Example
{
    /// <summary>
    /// Each builder creates its roots inactive, fills in their fields, then wakes them with
    /// activate in an order chosen so that later objects can use earlier ones.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Names under which the builders are registered with the engine; the LAN arena is
        /// registered under the scene name taken from LANNetwork.
        /// </summary>
        public const string Boot = "boot";
        public const string Arena = "arena";
        public const string Lobby = "lobby";
        /// <summary>
        /// Side length of the square ground and of its NavMesh area; because both are centred on
        /// the origin, the walkable area runs from -20 to 20 on x and z.
        /// </summary>
        public const float ArenaSize = 40f;

        public static void Register()
        {
            // Prefabs are made and wired before any builder is registered, because the builders
            // read Prefabs when a scene is loaded.
            Prefabs.Make();
            Prefabs.WireUI();
            Engine.RegisterScene(Boot, BuildBoot);
            Engine.RegisterScene(Arena, BuildArena);
            Engine.RegisterScene(Lobby, BuildLobby);
            Engine.RegisterScene(LANNetwork.LAN_ARENA_SCENE, BuildLanArena);
        }

        // A scene object that stays inactive (no Awake) until activate() wakes the scene in order.
        private static GameObject root(string name, Vector3 position = default)
        {
            GameObject go = new GameObject(name);
            // The object is turned off before any component is added, so components added later do
            // not get Awake until activate turns it on. Children made under it also stay inactive
            // in the hierarchy until then.
            go.SetActive(false);
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// Objects are switched on in argument order, so their components wake in that order and
        /// callers must list what others depend on first.
        /// </summary>
        private static void activate(params GameObject[] objects)
        {
            foreach (GameObject go in objects)
            {
                go.SetActive(true);
            }
        }

        public static void BuildBoot()
        {
            // GlobalRes is filled while it is still inactive and is listed first in activate, so
            // it wakes before Launcher and Test.
            GameObject res = root("GlobalRes");
            Prefabs.FillGlobalRes(res.AddComponent<GlobalRes>());
            GameObject launcher = root("Launcher");
            launcher.AddComponent<Launcher>();
            GameObject test = root("Test");
            test.AddComponent<Test>();
            activate(res, launcher, test);
        }

        // Ground (the walkable area) and the boundary trigger far below it.
        private static GameObject[] makeFloor()
        {
            // The centre at y -0.5 with a box height of 1 puts the top face of the ground at y 0,
            // which is the height of the player spawn points.
            GameObject ground = root("Ground", new Vector3(0f, -0.5f, 0f));
            ground.tag = "Ground";
            Prefabs.Box(ground, Vector3.zero, new Vector3(ArenaSize, 1f, ArenaSize));
            // These NavMesh bounds are centred on the world origin, not on the ground object, so
            // they span y -0.5 to 0.5 around the ground's top face.
            NavMesh.AddArea(new Bounds(Vector3.zero, new Vector3(ArenaSize, 1f, ArenaSize)));
            // The box sits 15 units below the ground and is 400 wide, ten times the arena, so a
            // car that leaves the 40-unit ground over any edge drops into it.
            GameObject boundary = root("Boundary", new Vector3(0f, -15f, 0f));
            boundary.tag = "Boundary";
            Prefabs.Box(boundary, Vector3.zero, new Vector3(400f, 2f, 400f), true);
            TriggerCollision fall = boundary.AddComponent<TriggerCollision>();
            fall.prefab_Effect = Prefabs.Effect("Effect_Fall");
            fall.sound_Effect = Prefabs.Clip("Sound_Fall");
            // Callers rely on this order and index the ground as [0] and the boundary as [1].
            return new[] { ground, boundary };
        }

        /// <summary>
        /// Four spawns lie 8 units from the centre, and each yaw turns the car toward the origin.
        /// For example, (8,0,0) with yaw 270 faces -x. A new array is built on every call, so each
        /// scene gets its own copy.
        /// </summary>
        private static BrushPoint[] playerPoints()
        {
            return new BrushPoint[]
            {
                new BrushPoint { position = new Vector3(0f, 0f, -8f), eulerAngles = new Vector3(0f, 0f, 0f) },
                new BrushPoint { position = new Vector3(8f, 0f, 0f), eulerAngles = new Vector3(0f, 270f, 0f) },
                new BrushPoint { position = new Vector3(0f, 0f, 8f), eulerAngles = new Vector3(0f, 180f, 0f) },
                new BrushPoint { position = new Vector3(-8f, 0f, 0f), eulerAngles = new Vector3(0f, 90f, 0f) }
            };
        }

        // A camera rig with its camera child tagged MainCamera.
        private static GameObject rig(string name, Vector3 position, Vector3 angles, out Transform camera)
        {
            GameObject go = root(name, position);
            // The rig's rotation also turns the camera child, which keeps the default local
            // transform that Prefabs.Child gives it.
            go.transform.rotation = Quaternion.Euler(angles);
            GameObject cam = Prefabs.Child(go, "Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            camera = cam.transform;
            return go;
        }

        public static void BuildArena()
        {
            GameObject[] floor = makeFloor();

            // Placed 25 up and 25 back and pitched 45 degrees (tan 45 = 1), the camera looks at
            // the origin, which is also set as the manager's centre.
            GameObject cameraRig = rig("CameraManager", new Vector3(0f, 25f, -25f), new Vector3(45f, 0f, 0f), out Transform camera);
            CameraManager cameraManager = cameraRig.AddComponent<CameraManager>();
            cameraManager.mainCamera = camera;
            cameraManager.center = Vector3.zero;
            cameraManager.rotateSpeed = 10f;
            cameraManager.cameraFollowHeightLimited = -5f;

            GameObject bombs = root("BombManager");
            BombManager bombManager = bombs.AddComponent<BombManager>();
            bombManager.bomb = Prefabs.Bomb;
            bombManager.brushMinTime = 6f;
            bombManager.brushMaxTime = 12f;
            // All bomb drop points are 12 units up and no more than 8 from the centre on either
            // axis, so they lie over the 40-unit ground.
            bombManager.brushPoints = new[] { new Vector3(0f, 12f, 0f), new Vector3(-8f, 12f, 4f), new Vector3(8f, 12f, -4f), new Vector3(4f, 12f, 8f), new Vector3(-4f, 12f, -8f) };

            GameObject stones = root("FlyManager");
            FlyManager flyManager = stones.AddComponent<FlyManager>();
            flyManager.prefab_FlyObject = Prefabs.FlyStone;
            // The limit is stored squared: 45 units becomes 2025. The stone spawn points lie 30
            // units out, inside this limit.
            flyManager.sqrDestroyBoundary = 45f * 45f;
            flyManager.brushMinTime = 4f;
            flyManager.brushMaxTime = 9f;
            flyManager.worldCenter = Vector3.zero;
            // Each stone spawn sits 30 units out along one axis and is turned to face across the
            // arena. For example, (-30,1,-6) with yaw 90 faces +x.
            flyManager.brushPoints = new BrushPoint[]
            {
                new BrushPoint { position = new Vector3(-30f, 1f, -6f), eulerAngles = new Vector3(0f, 90f, 0f) },
                new BrushPoint { position = new Vector3(30f, 1f, 6f), eulerAngles = new Vector3(0f, 270f, 0f) },
                new BrushPoint { position = new Vector3(6f, 1f, -30f), eulerAngles = Vector3.zero },
                new BrushPoint { position = new Vector3(-6f, 1f, 30f), eulerAngles = new Vector3(0f, 180f, 0f) }
            };

            GameObject flock = root("GroupObjectManager");
            GroupObjectManager groupManager = flock.AddComponent<GroupObjectManager>();
            groupManager.prefabGroupObject = Prefabs.Bird;
            // Six birds with radius 3, placed around four points at the corners of a 20 by 20
            // square, 8 units up.
            groupManager.count = 6;
            groupManager.radius = 3f;
            groupManager.points = new[] { new Vector3(-10f, 8f, -10f), new Vector3(10f, 8f, -10f), new Vector3(10f, 8f, 10f), new Vector3(-10f, 8f, 10f) };

            // A zone of 8 by 2 by 4 centred 13 units along +z, with a constant push of 15 toward
            // +x.
            GameObject wind = root("ExternalForce", new Vector3(0f, 1f, 13f));
            Prefabs.Box(wind, Vector3.zero, new Vector3(8f, 2f, 4f), true);
            ExternalForce force = wind.AddComponent<ExternalForce>();
            force.isConstant = true;
            force.force = new Vector3(15f, 0f, 0f);

            GameObject crate = root("Scenery_Crate", new Vector3(-6f, 0f, 6f));
            crate.tag = "MapObject";
            // The box is offset 0.5 up with a height of 1, so the crate's base rests on the
            // ground's top face at y 0.
            Prefabs.Box(crate, new Vector3(0f, 0.5f, 0f), Vector3.one);
            Scenery scenery = crate.AddComponent<Scenery>();
            // The Rigidbody is read back from the crate, so Prefabs.Box must have added one for
            // this non-trigger box; if it did not, the next line fails.
            Rigidbody crateBody = crate.GetComponent<Rigidbody>();
            crateBody.mass = 0.5f;
            crateBody.drag = 1f;
            scenery.brokenForce = 30f;
            scenery.blockColor = new Color(0.6f, 0.4f, 0.2f);
            scenery.blockSpeed = 3f;
            scenery.blockSize = 0.3f;
            scenery.blockCount = 12;
            scenery.soundBroken = Prefabs.Clip("Sound_Broken");
            scenery.soundDropCollision = Prefabs.Clip("Sound_Drop");
            scenery.effectDropCollision = Prefabs.Effect("Effect_Drop");
            // The model gets the same colour that is set as blockColor for the crate's broken
            // blocks.
            Prefabs.Model(crate, "Crate", scenery.blockColor);

            GameObject ambience = root("LoopAudioManager");
            LoopAudioManager loopAudio = ambience.AddComponent<LoopAudioManager>();
            // The wind loop uses a 3 second clip replayed every 4 to 10 seconds, and the bird loop
            // a 2 second clip every 6 to 12 seconds.
            loopAudio.loopAudios = new LoopAudio[] { loop(ambience, "Sound_Wind", 3f, 4f, 10f), loop(ambience, "Sound_Birds", 2f, 6f, 12f) };

            GameObject map = root("MapManager");
            MapManager mapManager = map.AddComponent<MapManager>();
            mapManager.cameraManager = cameraManager;
            mapManager.centerPosition = Vector3.zero;
            mapManager.brushPlayerPoints = playerPoints();
            mapManager.brushItemPoints = new[] { new Vector3(5f, 0.5f, 5f), new Vector3(-5f, 0.5f, 5f), new Vector3(5f, 0.5f, -5f), new Vector3(-5f, 0.5f, -5f) };

            // MapManager last: its Awake starts the game, which needs the camera and the map.
            activate(floor[0], floor[1], cameraRig, bombs, stones, flock, wind, crate, ambience, map);
        }

        /// <summary>
        /// Each loop gets its own child object, named after the clip, that holds the AudioSource,
        /// so several loops can sit under one parent.
        /// </summary>
        private static LoopAudio loop(GameObject parent, string clip, float length, float minInterval, float maxInterval)
        {
            AudioSource source = Prefabs.Child(parent, clip).AddComponent<AudioSource>();
            source.clip = Prefabs.Clip(clip, length);
            return new LoopAudio { audioSource = source, minInterval = minInterval, maxInterval = maxInterval };
        }

        public static void BuildLobby()
        {
            GameObject network = root("LANNetwork");
            // The hook, discovery and network components share one object and are linked to each
            // other before it is switched on.
            DiscoveryHook hook = network.AddComponent<DiscoveryHook>();
            LANDiscovery discovery = network.AddComponent<LANDiscovery>();
            discovery.hook = hook;
            network.AddComponent<LANNetwork>().discovery = discovery;
            GameObject monitor = root("NetworkMonitor");
            monitor.AddComponent<Assets.Game.Scripts.Debug.NetworkMonitor>();
            // The network object is listed before the monitor, so the monitor wakes after the
            // network has been linked up.
            activate(network, monitor);
        }

        /// <summary>
        /// The LAN arena reuses the floor and the spawn points of the single-player arena, but has
        /// no bombs, stones, birds, wind, crate or ambience.
        /// </summary>
        public static void BuildLanArena()
        {
            GameObject[] floor = makeFloor();
            // Placed 25 up and 15 back and pitched 60 degrees (tan 60 ≈ 1.73, and 25 / 1.73 ≈
            // 14.4), this camera also aims at about the origin.
            GameObject cameraRig = rig("LANCameraManager", new Vector3(0f, 25f, -15f), new Vector3(60f, 0f, 0f), out Transform camera);
            LANCameraManager lanCamera = cameraRig.AddComponent<LANCameraManager>();
            lanCamera.mainCamera = camera;
            lanCamera.cameraFollowHeightLimited = -5f;
            GameObject map = root("LANMapManager");
            LANMapManager mapManager = map.AddComponent<LANMapManager>();
            mapManager.lanMainCamera = lanCamera;
            mapManager.brushPlayerPoints = playerPoints();
            GameObject game = root("LANGameManager");
            game.AddComponent<LANGameManager>();
            // LANGameManager is woken last, after the camera and map manager it could reach are
            // already awake.
            activate(floor[0], floor[1], cameraRig, map, game);
        }
    }
}
