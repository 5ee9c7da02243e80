/*
 * Ads and analytics for the scripts, one in each scene, wrapping YomobGame. RewardFinish pays the
 * reward asked for last: callers clear it with CheckRewardEvent, subscribe, and it fires once when
 * the SDK reports the video played to the end. CheckButton fires when a new video has loaded.
 * The event methods report to the SDK through YomobGame.MarkPoint.
 */
using System;
using UnityEngine;

public class TTADManager : MonoBehaviour
{
    public event Action RewardFinish;
    public Action CheckButton;

    private static TTADManager instance;
    public static TTADManager Instance { get { return instance; } }

    // True while a rewarded video is loaded.
    public bool couldShow
    {
        get { return YomobGame.IsReady(YomobGame.VIDEO); }
    }

    void Awake()
    {
        instance = this;
        YomobGame.Init();
        // Set with = so this scene's manager replaces the previous one.
        YomobGame.OnAdShowCallback = OnAdShow;
        YomobGame.OnRewardLoadedCallBack = OnRewardLoaded;
        YomobGame.Instance.initAd("appId", "game", "rewardId");
        YomobGame.Instance.initLog("game", "android", "logId");
    }

    void OnAdShow(string msg)
    {
        // Cleared before it runs, so a handler may ask for the next reward.
        Action finish = RewardFinish;
        RewardFinish = null;
        if (finish != null)
        {
            finish();
        }
    }

    void OnRewardLoaded(string msg)
    {
        if (CheckButton != null)
        {
            CheckButton();
        }
    }

    public void AutoShowReward()
    {
        YomobGame.Instance.ShowAd(YomobGame.VIDEO);
    }

    // Drops earlier subscribers.
    public void CheckRewardEvent()
    {
        RewardFinish = null;
    }

    public static AndroidJavaObject GetActivity()
    {
        return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void Ad_Show_Event(string place)
    {
        YomobGame.MarkPoint("Ad_Show_Event:" + place);
    }

    public void Ad_Button_Click(string place)
    {
        YomobGame.MarkPoint("Ad_Button_Click:" + place);
    }

    public void Ad_View(string place)
    {
        YomobGame.MarkPoint("Ad_View:" + place);
    }

    public void Consume_Star(string place, int number)
    {
        YomobGame.MarkPoint("Consume_Star:" + place + "," + number);
    }

    public void Get_Coins(int number, string place)
    {
        YomobGame.MarkPoint("Get_Coins:" + number + "," + place);
    }

    public void Update_Level(int level)
    {
        YomobGame.MarkPoint("Update_Level:" + level);
    }

    public void Update_Level_Rank(int rank)
    {
        YomobGame.MarkPoint("Update_Level_Rank:" + rank);
    }

    public void Downgrade_Level_Rank(int rank)
    {
        YomobGame.MarkPoint("Downgrade_Level_Rank:" + rank);
    }

    public void Quest(string level, string result)
    {
        YomobGame.MarkPoint("Quest:" + level + "," + result);
    }

    public void Daily_Reward(int day, string doubled)
    {
        YomobGame.MarkPoint("Daily_Reward:" + day + "," + doubled);
    }

    public void Click_Award(string place)
    {
        YomobGame.MarkPoint("Click_Award:" + place);
    }

    public void Get_Virtual_Items(string item)
    {
        YomobGame.MarkPoint("Get_Virtual_Items:" + item);
    }

    public void TurnAbleFree(int starPrice)
    {
        YomobGame.MarkPoint("TurnAbleFree:" + starPrice);
    }
}
