/*
 * Bridges Unity to a Java activity by calling methods on it by name with the arguments boxed in an
 * object array. Init must run first. It caches the Unity player's current activity and creates a
 * hidden GameObject named YomobGame that persists across scenes, giving native code a fixed name
 * to address. Every call checks the cached activity and does nothing, or returns a default, when
 * it is null. The public On* instance methods each take a string and hand it to the matching
 * static Action, if one is subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// 由广告SDK内 同步至 Unity
/// 方便Unity直接调用广告SDK的API
/// </summary>
public class YomobGame : MonoBehaviour
{
    #region statement

    /// <summary>
    /// These strings are passed unchanged as the type argument of IsReady and ShowAd.
    /// </summary>
    public static string VIDEO = "video";
    public static string INTERSTITIAL = "interstitial";
    public static string BANNER = "banner";

    /// <summary>
    /// Set only in Awake, so Instance stays null until Init has added the component.
    /// </summary>
    private static YomobGame instance;

    public static YomobGame Instance
    {
        get
        {
            return instance;
        }
    }

    public static Action<string> OnAdShowCallback;
    public static Action<string> OnAdCloseCallback;
    public static Action<string> OnAdClickCallback;
    public static Action<string> OnAdFailedCallback;
    public static Action<string> OnRewardLoadedCallBack;
    /// <summary>
    /// Current activity that every call targets; while it is null, each call below is skipped.
    /// </summary>
    private static AndroidJavaObject _AndroidJavaObject;
    private static AndroidJavaClass _AndroidJavaClass;
    public static void Init()
    {
        // Checking the cached class makes every Init call after the first do nothing, so only one
        // hidden GameObject is created.
        if (_AndroidJavaClass == null)
        {
            var go = new GameObject("YomobGame");
            go.hideFlags = HideFlags.HideAndDontSave; // 隐藏 GameObject所有属性
            DontDestroyOnLoad(go);        //设置为在载入新场景的时候GameObject仍然不会被摧毁
            // AddComponent runs Awake at once, so Instance is set before Init returns.
            go.AddComponent<YomobGame>();
            _AndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _AndroidJavaObject = _AndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        instance = this;
    }

    #endregion

    #region Public

    /// <summary>
    /// 统计 初始化
    /// </summary>
    /// <param name="name"></param>
    /// <param name="channel"></param>
    public void initLog(string name, string channel, string logId)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("initLog", new object[] { name, channel, logId });
        }
    }

    /// <summary>
    /// 广告初始化
    /// </summary>
    public void initAd(string appId, string appName,string rewardId)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("initAdAndLoad", new object[] { appId, appName, rewardId });
        }
    }



    #endregion


    #region method

    public static bool IsReady(string type)
    {
        if (_AndroidJavaObject == null)
        {
            return false;
        }
        // Returns false without calling Java when Init has not obtained the activity.
        return _AndroidJavaObject.Call<bool>("isReady", new object[] { type });
    }

    public static void SetDebug(bool debug)
    {
        if (_AndroidJavaObject != null)
        {
            // Java receives "yes" when debug is true and an empty string when it is false.
            _AndroidJavaObject.Call("setDebug", new object[] { debug ? "yes" : "" });
        }
    }

    public static void MarkPoint(string points)
    {
        // Logs to the Unity console even when the native call is skipped.
        Debug.Log(points);
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("markPoint", new object[] { points });
        }
    }

    public static void ShowToast(string msg)
    {
    }

    public static void ShowSingleToast(string text)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("showSingleToast", new object[] { text });
        }
    }

    /// <summary>
    /// Although this uses only static state, it is an instance method, so callers reach it through
    /// Instance, which is null before Init.
    /// </summary>
    public void ShowAd(string type)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("showAd", new object[] { type });
        }
    }

    public static int GetOsVersion()
    {
        if (_AndroidJavaObject == null)
        {
            // Zero is the value returned when no activity is available.
            return 0;
        }
        return _AndroidJavaObject.Call<int>("getOsVersion");
    }

    //以下为广告回调事件

    /// <summary>
    /// 广告播放完成回调接口
    /// </summary>
    public void OnAdShow(string msg)
    {
        // The null check lets the message drop silently when no handler is subscribed. The other
        // relays below follow the same pattern.
        if (OnAdShowCallback != null)
        {
            OnAdShowCallback(msg);
        }
    }

    /// <summary>
    /// 广告关闭回调接口
    /// </summary>
    public void OnAdClose(string msg)
    {
        if (OnAdCloseCallback != null)
        {
            OnAdCloseCallback(msg);
        }
    }

    /// <summary>
    /// 广告点击回调接口
    /// </summary>
    public void OnAdClick(string msg)
    {
        if (OnAdClickCallback != null)
        {
            OnAdClickCallback(msg);
        }
    }

    /// <summary>
    /// 广告播放失败回调接口
    /// </summary>
    public void OnAdError(string msg)
    {
        if (OnAdFailedCallback != null)
        {
            OnAdFailedCallback(msg);
        }
    }

    /// <summary>
    /// 加载视频成功回调
    /// </summary>
    /// <param name="msg"></param>
    public void OnRewardLoaded(string msg)
    {
        if (OnRewardLoadedCallBack != null)
        {
            OnRewardLoadedCallBack(msg);
        }
    }
    #endregion
}
