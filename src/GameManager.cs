/*
 * Keeps shared game state in one singleton: score, ball speed and attack, lists of bricks, balls,
 * rays and bombs, a 5 by 11 object grid, buff flags, the selected level and ad flags. Start resets
 * ball stats from SaveData, starts looping background music and initialises the AppsFlyer and
 * Facebook SDKs. It also offers helpers to load resources with error logging and to place a prefab
 * under a parent with a reset transform. Other helpers ask the Android activity to run a purchase
 * and show an interstitial ad on every second call.
 */
using System.Collections.Generic;
using UnityEngine;


public class GameManager : MonoSingleton<GameManager> {
    public struct AssetRelate {
        /// <summary>
        /// 加载资源
        /// </summary>
        /// <typeparam name="T">资源类型</typeparam>
        /// <param name="name">资源名称</param>
        public static T ResourcesLoadCheckNull<T>(string name) where T : UnityEngine.Object {
            // Resources.Load gives null for a missing path, which is logged before null is
            // returned.
            T res = Resources.Load<T>(name);
            if (res == null) {
                Debug.LogError("AssetBundleManager.Instance().Load [ " + name + " ] is Null !!");
                return null;
            }
            return res;
        }


        public static Sprite ResourcesLoadSprite(string name) {
            // Sprite names are looked up relative to the "Sprites/" folder.
            return ResourcesLoadCheckNull<Sprite>("Sprites/" + name);
        }
    }

    public int TotalScore;
    public int TotalInt = 1;

    // 球攻击力(基础值(当前球上限等级*2)+加成攻击值)
    public int ballAtk;

    // 球机速度
    public float BallSpeed = 1000;

    public bool CanClick = true;

    //砖块列表
    public List<GameObject> EnemyList = new List<GameObject>();

    //球列表
    public List<GameObject> BallPool;
    //能量列表
    public List<GameObject> RayList = new List<GameObject>();
    //炸弹列表
    public List<GameObject> BombList = new List<GameObject>();

    public GameObject[,] gameObjects = new GameObject[5, 11];

    //各个buff状态
    public bool CanDoubleAtk = true;
    public bool CanDoubleMove = true;
    public bool CanDoublePR = true;
    public bool CanNBomb = true;

    // 关卡ID
    public int SelectLevel;

    // 是否开启球自动发射
    public bool AutoOff = true;

    // 游戏名字
    public string ProductName;

    // 是否可以加载广告
    public bool CanLoadAd;

    // 广告是否弹出
    public bool Show;

    //失败几次就弹广告
    private int FailTime;

    // Use this for initialization
    void Start() {

        // A value of -1 asks Unity for the platform's default frame rate.
        Application.targetFrameRate = -1;

        // This overrides the field's initial value of 1000.
        BallSpeed = 750f;//没升级前球是750的速度发射

        BallPool = new List<GameObject>();

        // For example, a BallLevel of 3 gives an attack of 6.
        ballAtk = SaveData.Instance.BallLevel * 2;

        SelectLevel = 0;

        // 播放BGM
        AudioManager.Instance.ChangeBgm(AudioType.Bgm, true);

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");

        // 初始化 FaceBook
        if (!Facebook.Unity.FB.IsInitialized) {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(InitCallback, OnHideUnity);
        } else {
            // Already initialized, signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
    }

    public static GameObject InstantiateGameObject(GameObject parent, GameObject prefab) {
        // The prefab is created without a parent and then attached, so its local transform must be
        // reset afterwards.
        var obj = GameObject.Instantiate(prefab);
        if (obj != null && parent != null) {
            var objT = obj.transform;
            objT.SetParent(parent.transform);
            objT.localPosition = Vector3.zero;
            objT.localRotation = Quaternion.identity;
            objT.localScale = Vector3.one;

            // For UI objects the anchored position is also cleared, so the object sits at its
            // anchor.
            var rectTransform = obj.transform as RectTransform;
            if (rectTransform != null) {
                rectTransform.anchoredPosition = Vector3.zero;
                rectTransform.localRotation = Quaternion.identity;
                rectTransform.localScale = Vector3.one;
                // Offsets are zeroed only when the anchors stretch on both axes, which makes the
                // object fill its parent's rect.
                if (rectTransform.anchorMin.x != rectTransform.anchorMax.x) {
                    if (rectTransform.anchorMin.y != rectTransform.anchorMax.y) {
                        rectTransform.offsetMin = Vector2.zero;
                        rectTransform.offsetMax = Vector2.zero;
                    }
                }
            }
            // Takes the parent's layer; with a null parent all of this is skipped and the copy
            // stays at the scene root.
            obj.layer = parent.layer;
        }
        return obj;
    }

    /// <summary>
    /// 购买功能
    /// </summary>
    public void UnityToAndroid(string buykey) {
        // Uses Unity's Android bridge, so this works only on an Android build.
        AndroidJavaClass _unityAC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        //取得当前运行的Activity  
        AndroidJavaObject _currentActivity = _unityAC.GetStatic<AndroidJavaObject>("currentActivity");
        if (_currentActivity == null) {
            Debug.LogError("无法得到Java对象");
            return;
        }
        // Calls the Java method "Pay" on the running activity with the purchase key.
        _currentActivity.Call("Pay", buykey);
    }

    // Unity调用Android的回调
    private void Message(string message) {
        switch (message) {
            case "001":
                // 购买成功
                break;
            case "002":
                // 取消购买
                break;
            default:
                break;
        }
    }

    private void InitCallback() {
        if (Facebook.Unity.FB.IsInitialized) {
            // Signal an app activatio
            Facebook.Unity.FB.ActivateApp();
        } else {
            UnityEngine.Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown) {
        if (!isGameShown) {
            // A time scale of 0 stops game time while the game is hidden, and 1 resumes it.
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }


    /// <summary>
    /// 获取广告是否弹出 (暂停游戏)
    /// </summary>
    public void GetShowValue(bool show) {
        Show = show;
        Debug.LogError(Show);

    }


    /// <summary>
    /// 弹出插屏广告
    /// </summary>
    public void ShowInisAd() {
        FailTime++;
        // The counter goes back to 0 after each ad, so calls 1 and 3 show nothing while calls 2
        // and 4 show the ad.
        if (FailTime>=2) {
            Debug.LogError("播放插屏广告");

            GoogleMobileInterstitialAdScript.Instance.ShowInterstitialAd();
            FailTime = 0;
        }
    }

}
