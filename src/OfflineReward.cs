/*
 * Tracks how long the game was closed or paused, pays gold for that time through a popup, and
 * resets daily counters when a network clock reports a new day. When the app is paused or quit,
 * the current time and highest level are saved to PlayerPrefs. On start or resume, AutoPopOffline
 * compares the saved time with now. Past the minute threshold, it shows the popup and pauses play
 * with Time.timeScale 0. Each claim method hides the popup, restores the time scale, sends a share
 * of the computed gold to FlyDiamond, and may open the check-in panel. On resume, the seconds away
 * are also subtracted from the Timer and AutoMergePop countdowns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class OfflineReward : MonoBehaviour
{

    public GameObject offlineGO;
    /// <summary>
    /// Minutes away needed before the popup appears; AutoPopOffline sets it back to 5 each time the
    /// popup shows.
    /// </summary>
    public int offlineLimit = 5;
    public Transform goldPos;
    public Text offlineGold;
    /// <summary>
    /// Full offline payout computed in AutoPopOffline; each claim method pays only a fraction of
    /// it.
    /// </summary>
    private float offlineGoldInt;
    public float[] offlineScore;
    DateTime currentDate;
    DateTime oldDate;

    private static OfflineReward instance;
    public static OfflineReward Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
        StartCoroutine(GetNetWorkTime());
    }

    private void Start()
    {
        AutoPopOffline();

        // Invoke runs on scaled time, so if AutoPopOffline has just set timeScale to 0, this save
        // of the current time waits until a claim sets it back to 1; the saved leave time has
        // already been read by then.
        Invoke("SetCurrentTime", 5);
    }
    void SetCurrentTime()
    {
        PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
    }

    public void GetOfflineReward()
    {
        offlineGO.SetActive(false);
        Time.timeScale = 1;
        // The plain claim pays a tenth of the full amount, so 24000 computed gives 2400.
        float should = offlineGoldInt / 10;

        FlyDiamond.Instance.DestroyBrick(goldPos, should, false);

        TTADManager.Instance.Click_Award("OfflineReward");
        if (CheckIn.Instance.autoPop)
        {
            CheckIn.Instance.OnOpenBtn();
        }
    }
    public void GetAdOfflineReward()
    {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 2f);
            return;
        }
        TTADManager.Instance.Ad_Show_Event("offline_reward");
        TTADManager.Instance.Ad_Button_Click("offline_reward");
        TTADManager.Instance.AutoShowReward();

        TTADManager.Instance.CheckRewardEvent();

        // The payout and the closing of the popup happen only when the reward completes; a third
        // of the amount is paid, so 24000 gives 8000.
        TTADManager.Instance.RewardFinish += () =>
        {
            TTADManager.Instance.Ad_View("offline_reward");
            float should = offlineGoldInt / 3;
            FlyDiamond.Instance.DestroyBrick(goldPos, should, false);

            TTADManager.Instance.Click_Award("OfflineReward");
            offlineGO.SetActive(false);
            Time.timeScale = 1;
            if (CheckIn.Instance.autoPop)
            {
                CheckIn.Instance.OnOpenBtn();
            }
        };
    }
    //超值领取钻石关卡
    public void GetStarOfflineReward()
    {
        Time.timeScale = 1;
        offlineGO.SetActive(false);
        // Pays a fifth of the amount, so 24000 gives 4800, then spends the price from ShopManager
        // through Diamond.
        float should = offlineGoldInt / 5;
        FlyDiamond.Instance.DestroyBrick(goldPos, should, false);
        TTADManager.Instance.Click_Award("OfflineReward");

        int star = ShopManager.Instance.GetStarPrice();
        Diamond.Instance.UseDiamond(star);
        TTADManager.Instance.Consume_Star("Offlineline",star);
        
        if (CheckIn.Instance.autoPop)
        {
            CheckIn.Instance.OnOpenBtn();
        }
    }
    private void GenerateScore()
    {
        offlineScore = new float[]{ 2f,  2f,  2f,  3f,  3f,  3f,  4f,  4f,  4f,  5f,  5f,  5f,  10f, 15f, 20f, 25f, 30f, 35f, 40f, 45f, 50f, 55f, 60f, 65f, 70f, 75f, 80f, 85f, 90f, 95f, 100f, 105f, 110f, 115f, 120f, 125f, 130f, 135f, 140f, 145f, 150f, 155f, 160f, 165f, 170f, 175f, 180f, 185f, 190f, 195f, 200f, 210f, 220f, 230f, 240f, 250f, 260f, 270f, 280f, 290f};
    }
    public void AutoPopOffline()
    {
        // The score table is built before the early returns, so it exists whenever the payout
        // formula runs.
        GenerateScore();
        if (offlineGO.activeInHierarchy == true)
        {
            return;
        }
        if (PlayerPrefs.GetInt("DeagGuide", 0) == 0)
        {
            return;
        }

        // Coming back from the challenge mode clears the flag and skips the popup once.
        if (PlayerPrefs.GetInt("FromChallenge", 0) == 1)
        {
            PlayerPrefs.SetInt("FromChallenge", 0);  //离线奖励修复
            return;
        }

        int offline = OfflineTime();
        if (offline >= offlineLimit)
        {
            offlineLimit = 5;
            offlineGO.SetActive(true);
            ShootShop.Instance.OnShopBackBtn();
            Time.timeScale = 0;

            // Payout is capped at 180 minutes, so 500 minutes away pays as 180.
            if (offline > 3 * 60)
                offline = 3 * 60;

            int fortLv = PlayerPrefs.GetInt("maxFortLv", 1);
            // Gold is stored TotalLevel × offlineScore[maxFortLv − 1] × 60 × minutes. With
            // TotalLevel 10, fort level 1 (score 2) and 20 minutes, that is 10 × 2 × 60 × 20 =
            // 24000. If no TotalLevel is stored, the current high level is used.
            offlineGoldInt = PlayerPrefs.GetFloat("TotalLevel", Plantform.Instance.GetHighLevel()) * offlineScore[fortLv - 1] * 60 * offline;
            offlineGold.text = "$" + Conversion.StringUnit(offlineGoldInt);
            Debug.Log("offline:   should\t " + offlineGoldInt + "\tstring\t" + Conversion.StringUnit(offlineGoldInt));
        }
    }
    int OfflineTime()
    {
        currentDate = DateTime.Now;
        // When no time was saved, the default is now, so the result is 0 and no popup appears; the
        // cast truncates, so 4.9 minutes counts as 4.
        oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("offlineTime", currentDate.ToBinary().ToString())));
        TimeSpan ts = currentDate.Subtract(oldDate);
        return (int)ts.TotalMinutes;
    }
    public int OfflineTime_Seconds()
    {
        currentDate = DateTime.Now;
        oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("offlineTime", currentDate.ToBinary().ToString())));
        TimeSpan ts = currentDate.Subtract(oldDate);
        return (int)ts.TotalSeconds;
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetFloat("TotalLevel", Plantform.Instance.GetHighLevel());
    }

	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			PlayerPrefs.SetString("offlineTime", DateTime.Now.ToBinary().ToString());
			PlayerPrefs.SetFloat("TotalLevel", Plantform.Instance.GetHighLevel());

		}else{
			if(PlayerPrefs.GetInt("DeagGuide", 0) == 0){

				return;
			}
		 

			int offline = OfflineTime_Seconds();

			// time
			int moneyT = Timer.Instance.moneyTimeInt;
			// A zero countdown is left alone. Otherwise it is reduced by the seconds away and
			// bottoms out at 1 instead of 0, so 100 with 30 away becomes 70, and with 150 away
			// becomes 1.
			if(moneyT != 0){
				if(moneyT > offline)
				{
					Timer.Instance.moneyTimeInt -= offline;
				}else{
					Timer.Instance.moneyTimeInt = 1;
				}
			}
		
			// helper
			int autoMergeT = AutoMergePop.Instance.remainTime;
			// The auto-merge helper follows the same rule and is restarted with the remaining
			// seconds.
			if(autoMergeT != 0){
				if(autoMergeT > offline)
				{
					AutoMergePop.Instance.StartAutoMerge(autoMergeT - offline);
				}else{
					AutoMergePop.Instance.StartAutoMerge(1);
				}
			}
				 
			AutoPopOffline();

		}
		
	}
	IEnumerator GetNetWorkTime()
    {
        WWW req = new WWW("https://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");
        yield return req;
        if (req.error == null)
        {
            int dayOfYear = PlayerPrefs.GetInt("DayOfYear", 0);

            //"<body>=847127647.983<Space>";
            string text = req.text.Split('=')[1].Substring(0, 10);
            DateTime localTimeFunc = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // The response text after the first '=' is cut to its first ten characters as Unix
            // seconds. Appending seven zeros turns seconds into 100 ns ticks, so 1700000000
            // becomes 17000000000000000 ticks, which are added to the epoch converted to local
            // time.
            long localTime = long.Parse(text + "0000000");
            TimeSpan toNow = new TimeSpan(localTime);
            //当地时间就是：
            DateTime dtResult = localTimeFunc.Add(toNow);

            // Only the day-of-year number is compared with the stored one; a change resets the
            // daily PlayerPrefs counters and sets NewDay.
            if (dtResult.DayOfYear != dayOfYear)
            {
                PlayerPrefs.SetInt("DayOfYear", dtResult.DayOfYear);


                PlayerPrefs.SetInt("NewDay", 1);

                PlayerPrefs.SetInt("giftLevel", 1);  //每日礼包关卡
                PlayerPrefs.SetInt("adViewNumber", 0); //当日广告上限
                PlayerPrefs.SetInt("FreeTurnTable", 3);//当前免费转盘
                PlayerPrefs.SetInt("RemainChallenge", 3);//当前免费挑战
                PlayerPrefs.SetInt("buyStarNumTable", 5);  //超值钻石次数
                PlayerPrefs.SetInt("hasDaily4", 0);  //首次斧头领取
                PlayerPrefs.SetInt("daily5", 0);  //首次火球领取
                PlayerPrefs.SetInt("daily6", 0);  //首次电磁炮领取
            }
        }
        else
        {
            // On a request error it retries after 5 seconds of real time, which keeps counting
            // even while timeScale is 0.
            yield return new WaitForSecondsRealtime(5);
            StartCoroutine(GetNetWorkTime());
        }
    }
}
