/*
 * Persistent root object that builds and drives the game's shared systems. Awake registers the
 * singleton, starts analytics and ad timers, hooks itself into InputManager and begins loading
 * MainScene. It also creates the timer, the World with its entity managers and modules, the
 * currency and the record store. Each frame, Update advances the timer, the World, the state
 * machine, the effects and MoneyEvent in that order, while FixedUpdate and LateUpdate pass their
 * steps to the World; all three stop once _world is null. Input callbacks write the press state
 * and position into ModInput. Losing focus, pausing or quitting saves the current time as
 * lastEarning_time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using buffet;

public class GameGlobal : MonoBehaviour, buffet.IInputEventHandler
{
    public static GameGlobal Get()
    {
        return _inst;
    }

    public RecordManager PRecordManager
    {
        get { return _recordManager; }
    }

    public GameCurrency PGameCurrency
    {
        get { return _gameCurrency; }
    }

    public buffet.GameTimer PTimer { get { return _timer; } }

    public buffet.World PWorld { get { return _world; } }
    public bool PopWindow { get; set; }
    public Vector3 PlayerPosition
    {
        get; set;
    }

    public bool clean_data = false; //清除数据
    public bool debug = false; //debug专用
    public bool downloadUserData = false;
    public buffet.StateMachine _gameMachine { get; set; }

    public static bool isPlaying;
    public static bool controlAble;


    public void Awake()
    {
        // Set first, so that code reached from the rest of Awake can call Get.
        _inst = this;
        CustomEventManager.Instance().RegisterEvent(CustomEventId.LoadPrefabSuccess, onLoadPrefabSuccess);
        MoneyTD.Get().Init();
        MoneyTD.Get().SendDataCustom("start_loading");
        MoneyTD.Get().SetAccount();
        MoneyADUtil.Get().InitTimer();
        // Keeps this object and its components alive when MainScene replaces the startup scene.
        GameObject.DontDestroyOnLoad(gameObject);
        // Needs an InputManager on the same GameObject; its callbacks arrive through the
        // IInputEventHandler methods below.
        _inputManager = GetComponent<InputManager>();
        _inputManager.AddEventHandler(this);
        jsonReader = new JsonReader();
        _fpsad = new FPSAd();
        // Loads asynchronously. The loading window shown below is hidden by ILoadScene, which
        // onLoadPrefabSuccess starts, once MainScene is the active scene.
        SceneManager.LoadSceneAsync("MainScene");
        _timer = new buffet.GameTimer();
        _world = new buffet.World();
        // Each entity manager creates its own entity type around resources taken from CacheCenter.
        _world.AddEntityManager<SpriteManager>();
        _world.AddEntityManager<MoneyRainItemManager>();
        _world.AddEntityManager<TixianNextDayItemManager>();

        _world.AddModule<ModInput>();
        _world.AddModule<ModGame>();
        // EndFight runs whenever ModGame.EndGame is called.
        _world.GetModule<ModGame>().OnEndGame += EndFight;

        UIManager.Get().show(UIName.UILOADING);
        _world.GetModule<ModGame>().LoadLevel(5);

        // PGameCurrency and PRecordManager stay null until these two lines run.
        _gameCurrency = new GameCurrency();
        _recordManager = new RecordManager();

        // OnSceneLoad removes itself on the first sceneLoaded callback, so it runs once.
        SceneManager.sceneLoaded += OnSceneLoad;

        _gameMachine = new StateMachine();

        MoneyGames.Get().CheckGlobalQuest();

        // Until the saved forceTip flag is set, each launch sends the privacy event and shows the
        // UIFORCETIP window.
        if (_recordManager.GetGameData().forceTip == false)
        {
            MoneyTD.Get().SendDataCustom("privacy");
            UIManager.Get().show(UIName.UIFORCETIP);
        }

    }

    // Start is called before the first frame update
    public void Start()
    {
        MoneyADUtil.Get().LoadAllAD();

    }

    public void StartFight()
    {

    }

    IEnumerator ILoadScene()
    {
        // Polls once per frame until the active scene is MainScene, then hides the loading window.
        while (SceneManager.GetActiveScene().name != "MainScene")
        {
            yield return new WaitForEndOfFrame();
        }
        UIManager.Get().hide(UIName.UILOADING);
        yield return null;
    }


    public void EndFight()
    {


    }

    /// <summary>
    /// Walks up the parent chain from obj and returns the instance ID of the first object whose tag
    /// equals name. An object with that tag must exist at or above obj, because the walk has no
    /// stop at the root.
    /// </summary>
    public static int GetParentEntityID(GameObject obj, string name)
    {
        if (obj.tag == name)
        {
            return obj.GetInstanceID();
        }
        return GetParentEntityID(obj.transform.parent.gameObject, name);
    }

    public void OnSceneUnloaded(Scene s, LoadSceneMode l)
    {
        SceneManager.sceneLoaded -= OnSceneUnloaded;
        CacheCenter.Instance().Release();
        buffet.FxManager.Instance().Release();
        _timer.removeAllTimer();
        _timer = null;
        _world.Dispose();
        _world = null;
        GetSceneRootNode("UIStart").SetActive(true);
        GetSceneRootNode("UIMenu").SetActive(true);
    }

    public void OnSceneLoad(Scene s, LoadSceneMode l)
    {
        SceneManager.sceneLoaded -= OnSceneLoad;
    }

    void onLoadPrefabSuccess(object[] param)
    {
        // The coroutine is started by name and hides the loading window later; the windows below
        // are shown right away.
        StartCoroutine("ILoadScene");
        
        UIManager.Get().show(UIName.UITOAST);
        UIManager.Get().show(UIName.UICollectEffeect);
        UIManager.Get().show(UIName.UIBuilding);
        UIManager.Get().show(UIName.UIStart);
    }

    // 鼠标 手指按下
    public void OnPressDown(Vector3 pos)
    {
        // Every input handler does nothing once _world is null.
        if (_world == null)
        {
            return;
        }
        ModInput modInput = _world.GetModule<ModInput>();
        modInput.PCurState = buffet.InputManager.EInputState.Down;
        modInput.PCurPos = pos;
    }

    // 鼠标 手指松开
    public void OnReleaseUp(Vector3 pos)
    {
        if (_world == null)
        {
            return;
        }
        ModInput modInput = _world.GetModule<ModInput>();
        modInput.PCurState = buffet.InputManager.EInputState.Up;
        modInput.PCurPos = pos;
    }

    // 鼠标 手指拖动
    public void OnDrag(Vector3 pos, float axis_x, float axis_y)
    {
        if (_world == null)
        {
            return;
        }
        ModInput modInput = _world.GetModule<ModInput>();
        modInput.PCurState = buffet.InputManager.EInputState.Down; // 拖动也属于按下里面
        modInput.PCurPos = pos;

        modInput.PAxisX = axis_x;
        modInput.PAxisY = axis_y;
    }

    public void OnBack()
    {
        FPSCommon.Get().Log("OnBack");
        if (_world != null)
        {
            // Back presses reach the subscribers of ModInput.OnBackButton.
            _world.GetModule<ModInput>().PushBackButton();
        }

    }

    // 逻辑更新
    public void Update()
    {
        float deltaTime = Time.deltaTime;
        if (_world == null)
        {
            return;
        }
        // All of these systems advance with the same frame delta, in this fixed order.
        _timer.update(deltaTime);
        _world.Update(deltaTime);
        _gameMachine.Update(deltaTime);
        FxManager.Instance().Update(deltaTime);
        MoneyEvent.Get().UpdateTime(deltaTime);
    }

    // 物理更新
    public void FixedUpdate()
    {
        float deltaTime = Time.fixedDeltaTime;
        if (_world == null)
        {
            return;
        }

        // The physics-rate step uses fixedDeltaTime instead of the frame delta.
        _world.FixUpdate(deltaTime);
    }

    // 摄像机更新
    public void LateUpdate()
    {
        float deltaTime = Time.deltaTime;
        if (_world == null)
        {
            return;
        }

        _world.LateUpdate(deltaTime);
    }

    // 跟场景无关的节点
    public GameObject GetSceneRootNode(string nodeName)
    {
        // Searches only the top-level objects of the active scene and returns the first one with a
        // matching name, or null if none matches.
        GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();
        for (int i = 0; i < rootObjects.Length; i++)
        {
            if (rootObjects[i].name == nodeName)
            {
                return rootObjects[i];
            }
        }

        return null;
    }

    // 遍历找子节点
    public GameObject FindChildObject(GameObject root, string nodeName)
    {
        // Transform.Find matches a direct child name or a slash-separated path; it does not find a
        // deeper descendant by its name alone.
        Transform trans = root.transform.Find(nodeName);
        if (trans != null)
        {
            return trans.gameObject;
        }
        return null;
    }

    /// <summary>
    /// 求得两点小于180度角的夹角 用于脸部朝向计算
    /// </summary>
    public Quaternion GetAngleWithTwoPoint(Transform transform, Vector3 target)
    {
        // Moves the target into the transform's local space, so that atan2(x, z) gives the yaw
        // offset from the forward axis in degrees, between -180 and 180. Adding the current local
        // yaw turns that offset into an absolute heading. For example, a local yaw of 30 and a
        // target straight to the right (x 1, z 0) give 30 + 90 = 120 degrees.
        Vector3 vet = transform.InverseTransformPoint(target);
        float angle = Mathf.Atan2(vet.x, vet.z) * Mathf.Rad2Deg;
        angle = transform.localEulerAngles.y + angle;

        return Quaternion.Euler(new Vector3(0, angle, 0));
    }

    public FPSAd GetFPSAd()
    {
        return _fpsad;
    }

    public ComAudioSource GetAudioMusic()
    {
        return _audioMusic;
    }

    public ComAudioSource GetAudioEffect()
    {
        return _audioEffect;
    }
    private void OnApplicationFocus(Boolean hasFocus)
    {
        if (!hasFocus)
        {
            // Losing focus stamps lastEarning_time with the current Unix seconds and saves the
            // player data, just as pause and quit do.
            PRecordManager.GetPlayerData().lastEarning_time = System.DateTimeOffset.Now.ToUnixTimeSeconds();
            PRecordManager.SavePlayerData();
        }
    }

    void OnApplicationPause(Boolean pauseStatus)
    {
        if (pauseStatus)
        {
            PRecordManager.GetPlayerData().lastEarning_time = System.DateTimeOffset.Now.ToUnixTimeSeconds();
            PRecordManager.SavePlayerData();
        }
        else
        {
            // Resuming sends the account to MoneyTD again.
            MoneyTD.Get().SetAccount();
        }
    }

    private void OnApplicationQuit()
    {
        // Coroutines are stopped before the final save.
        StopAllCoroutines();

        PRecordManager.GetPlayerData().lastEarning_time = System.DateTimeOffset.Now.ToUnixTimeSeconds();
        PRecordManager.SavePlayerData();
    }

    [SerializeField]
    ComAudioSource _audioMusic;

    [SerializeField]
    ComAudioSource _audioEffect;
    private buffet.InputManager _inputManager;
    private RecordManager _recordManager;

    private GameCurrency _gameCurrency;

    private static GameGlobal _inst;
    private buffet.GameTimer _timer;

    private JsonReader jsonReader;
    private FPSAd _fpsad;
    private buffet.World _world;
}
