// The host's part: the Unity player's work for this game - the first scene (BuildSetting and GameMgr), the frame
// loop in real time, and the player's hand for the screens that wait for a tap (terms, race and name).
using System;
using System.IO;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Threading;
using GameServerStandIn;
using UnityEngine;

public class GamePlayer
{
    public const string FirstScene = "Main";
    public const float FrameSeconds = 1f / 30f;

    public string Host { get; private set; }
    public int Port { get; private set; }
    /// <summary>The in-process server when no server was set; null otherwise.</summary>
    public GameServer Server { get; private set; }
    public PlayerHand Hand { get; } = new PlayerHand();
    public bool QuitRequested;
    string m_CacheDir;

    public bool InVillage =>
        GameMgr.Proc != null && GameMgr.Proc.CurrentProcType == ProcBase.Type.Game && GameMgr.Loading != null && GameMgr.Loading.IsDone();

    /// <summary>Resolves the server setting ("host:port"; none starts the stand-in in-process), then loads the first scene.</summary>
    public static GamePlayer Start(string serverSetting, GameServer server = null)
    {
        GamePlayer p = new GamePlayer();
        if (server != null || string.IsNullOrEmpty(serverSetting))
        {
            if (server == null)
            {
                server = new GameServer();
                server.World.DataFile = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
                server.World.Load();
            }
            p.Server = server;
            p.Host = "127.0.0.1";
            p.Port = p.Server.Port != 0 ? p.Server.Port : p.Server.Listen(0);
        }
        else
        {
            int colon = serverSetting.LastIndexOf(':');
            p.Host = colon < 0 ? "127.0.0.1" : serverSetting.Substring(0, colon);
            p.Port = int.Parse(colon < 0 ? serverSetting : serverSetting.Substring(colon + 1));
        }
        Debug.Log($"[player] game server {p.Host}:{p.Port}");
        // The device's cache folder is this start's own (removed at Quit): no start reads the files an earlier one
        // left there (IAP restore, options, pushes).
        p.m_CacheDir = Path.Combine(Path.GetTempPath(), "TapjoyUnityPlayer", Guid.NewGuid().ToString("N"));
        Application.temporaryCachePath = p.m_CacheDir;
        // A new process's sign-in SDK: no answer an earlier start left waiting reaches this start's login.
        StoveSDK.ResetLocalState();
        p.LoadFirstScene();
        return p;
    }

    /// <summary>The first scene: the BuildSetting object, then the GameMgr object in Game mode; the server slot of the build points at the setting.</summary>
    void LoadFirstScene()
    {
        RegisterScenes();
        UnityNotificationManager.Install();             // the device's side of local notifications
        UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
        PlayerLoop.RunFrame(0f);
    }

    /// <summary>
    /// The build's scenes. The first: BuildSetting, GameMgr in Game mode, then the login screen's "UI Root" (a
    /// placeholder but for the terms button, wired to UIEventLogin as the scene wires it). The build's server slot
    /// is pointed at the setting once the managers exist (ConnectionMgr.SetServerInfo, as the server state file does).
    /// </summary>
    void RegisterScenes()
    {
        // The scenes ProcMgr loads by proc name hold their screens under "UI Root"; no file provides them.
        UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Login", () => BuildLoginUI());
        UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("RaceCreate", () => BuildScreens(s_RaceCreateScreens));
        UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Game", () => { BuildMainCamera(); GameObject uiRoot = Placeholder.Create("UI Root"); BuildMapCamera(uiRoot); GameScreens.Build(uiRoot); });
        Placeholder.RegisterFiller<Animator>(a => a.runtimeAnimatorController = ModelController());
        // The maps' terrain scenes (TableMap's TerrainSceneName): one placeholder root each, under which the terrain finds its markers.
        foreach (string line in System.IO.File.ReadLines(System.IO.Path.Combine(Application.dataPath, "Tables", "TableMap.csv")))
            if (line.Split(',') is string[] c && c.Length > 3 && uint.TryParse(c[0], out _) && c[3].Length > 0)
                UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder(c[3], BuildTerrain);
        UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder(FirstScene, () =>
        {
            // the Tapjoy SDK's object, which a Unity scene holds: it hands the scene events to the ad SDK
            new GameObject("TapjoyUnity").AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
            BuildSetting setting = new GameObject("BuildSetting").AddComponent<BuildSetting>();
            setting.m_BuildServerType = BuildSetting.BuildServerType.Live;
            setting.m_PublisherType = PublisherType.Stove;

            GameObject root = new GameObject("GameMgr");
            root.SetActive(false);                      // serialized fields are set before Awake, as a scene load does
            GameMgr gameMgr = root.AddComponent<GameMgr>();
            gameMgr._Mode = GameMode.Game;
            root.SetActive(true);

            BuildLoginUI();                             // after GameMgr: its scripts reach GameMgr in Awake

            GameMgr.Connection.SetServerInfo(setting.m_BuildServerType, Host, Port.ToString());
        });
    }

    // (SelectPcUI is no screen of it: nothing registers or opens it, and its Awake reads m_Transform, which only Init sets.)
    static readonly Type[] s_RaceCreateScreens = { typeof(RaceCreateUI), typeof(RaceIntroUI) };

    /// <summary>
    /// The race scene's "UI Root/Manager" with its screens: a placeholder object per screen script, woken after it
    /// is placed so that its Awake registers it with UIMgr, as the scene's screens do on load.
    /// </summary>
    static void BuildScreens(Type[] screens)
    {
        Transform manager = Placeholder.Create("UI Root").transform.Find("Manager");
        foreach (Type t in screens)
        {
            GameObject go = Placeholder.Create(t.Name);
            go.SetActive(false);
            go.transform.SetParent(manager, false);
            go.AddComponent(t);
            go.SetActive(true);
        }
    }

    /// <summary>The village scene's main camera (tagged MainCamera; ProcGame finds its "Front Camera" child).</summary>
    static void BuildMainCamera()
    {
        GameObject camera = Placeholder.Create("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.Find("Front Camera").gameObject.AddComponent<Camera>();
    }

    /// <summary>
    /// The world maps' 3D camera under the game scene's "UI Root" (the occupation and guild war maps): its Camera and the
    /// UIMapCamera that moves it, awake while the scene loads (ProcGame switches it off until a map opens).
    /// </summary>
    static void BuildMapCamera(GameObject uiRoot)
    {
        GameObject camera = uiRoot.transform.Find("3D Camera_Map").gameObject;
        camera.AddComponent<Camera>();
        camera.AddComponent<UIMapCamera>();
    }

    /// <summary>
    /// A map's terrain scene: its one root holds the skill area and the drop areas, and the scene's grid quad has its
    /// material. The drop areas are flat boxes (laid on the ground, so the collider's y is the world's z) along the
    /// 40-cell village's near edge (Left, below z = -20), its right edge (Right, beyond x = 20) and the corner between
    /// (Front, turned 45 degrees): each as long as the edge (BattleMgr cuts it into 4-unit drop cells) and 8 deep, its
    /// offset from the middle in the collider's center, as BattleMgr.GetDropPoint and TerrainMgr read them.
    /// </summary>
    static void BuildTerrain()
    {
        GameObject root = new GameObject("Terrain");
        new GameObject("SkillArea").transform.SetParent(root.transform, false);
        GameObject drop = new GameObject("DropArea");
        drop.transform.SetParent(root.transform, false);
        Quaternion flat = Quaternion.Euler(90f, 0f, 0f);
        foreach ((string side, Quaternion turn, Vector3 center, Vector3 size) in new[] {
            ("Left", Quaternion.Euler(-90f, 0f, 0f), new Vector3(0f, 24f, 0f), new Vector3(40f, 8f, 1f)),
            ("Right", flat, new Vector3(24f, 0f, 0f), new Vector3(8f, 40f, 1f)),
            ("Front", Quaternion.AngleAxis(45f, Vector3.up) * flat, new Vector3(32f, 0f, 0f), new Vector3(8f, 40f, 1f)) })
        {
            GameObject area = new GameObject(side);
            area.transform.SetParent(drop.transform, false);
            area.transform.localRotation = turn;
            BoxCollider box = area.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
        }
        GameObject grid = GameObject.Find("TerrainGrid");
        MeshRenderer quad = grid == null ? null : grid.GetComponent<MeshRenderer>();
        if (quad != null && quad.sharedMaterial == null) quad.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
    }

    /// <summary>
    /// The models' animator controller (the model bundles are not shipped): the attack states the Attack_01 and Attack_02
    /// triggers enter, each a one-second clip whose event at its middle sends AttackEvent with a full hit (1) to the
    /// creature's or structure's event script, which makes the hit.
    /// </summary>
    static RuntimeAnimatorController ModelController()
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Model" };
        foreach (string n in new[] { "01", "02" })
        {
            AnimationClip clip = new AnimationClip { name = "ATTACK_" + n, length = 1f };
            clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "AttackEvent", floatParameter = 1f });
            controller.AddState(clip, "Attack_" + n);
        }
        return controller;
    }

    static void BuildLoginUI()
    {
        GameObject uiRoot = Placeholder.Create("UI Root");
        UIEventLogin uiEvent = uiRoot.AddComponent<UIEventLogin>();
        UIButton terms = uiRoot.transform.Find("Manager/AgreementUI/Button").GetComponent<UIButton>();
        terms.onClick.Add(new EventDelegate(uiEvent.Callback_Agreement));
    }

    /// <summary>Runs frames in real time until <paramref name="stop"/> holds or the time is up; true when it held.</summary>
    public bool Run(Func<bool> stop, double seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            if (stop()) return true;
            double now = clock.Elapsed.TotalSeconds;
            Hand.Act();
            PlayerLoop.RunFrame((float)(now - last));
            last = now;
            int rest = (int)((FrameSeconds - (clock.Elapsed.TotalSeconds - now)) * 1000);
            if (rest > 0) Thread.Sleep(rest);
        }
        return stop();
    }

    public void Quit()
    {
        PlayerLoop.Quit();
        Server?.Stop();
        try { Directory.Delete(m_CacheDir, true); } catch (IOException) { }
    }
}
