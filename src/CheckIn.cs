/*
 * Runs the seven-day check-in popup. Start fills the per-day reward table and starts a
 * connectivity probe, and only after a request succeeds does CheckNewDay read the persisted NewDay
 * flag, show the hint markers and possibly open the popup. Opening waits until the game is
 * unpaused, marks the already-claimed days from the persisted CheckInDay counter, then pauses the
 * game; closing resumes it once the shrink tween ends. Claiming, either directly or after a
 * rewarded ad, advances CheckInDay, clears NewDay, grants premium currency (doubled on the ad
 * path) and swaps the buttons for the "tomorrow" state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CheckIn : MonoBehaviour
{
    public GameObject tip_main;
    public GameObject tip_checkin;
    public GameObject checkInPop;
    public GameObject[] gettedGOs;
    public Button claimBtn;
    public Button adBtn;
    public GameObject tomorrow;
    public Transform content;

    /// <summary>
    /// Indexed by CheckInDay before it is incremented, so day 0 pays 5 and day 6 pays 40; on the ad
    /// path day 3 pays 15 * 2 = 30.
    /// </summary>
    private int[] rewards;
    [HideInInspector]
    public bool autoPop;
    public Transform generateStarPos;

    private static CheckIn instance;
    public static CheckIn Instance { get { return instance; } }
    void Awake() => instance = this;
    private void Start()
    {
        StartCoroutine(CheckNetWork());

        rewards = new int[7];
        rewards[0] = 5;
        rewards[1] = 7;
        rewards[2] = 10;
        rewards[3] = 15;
        rewards[4] = 20;
        rewards[5] = 30;
        rewards[6] = 40;
    }

    private void CheckNewDay()
    {
        // A positive NewDay value means a claim is pending; the only writes to it here are the
        // resets to 0 on claim.
        if (PlayerPrefs.GetInt("NewDay", 0) > 0)
        {
            tip_main.SetActive(true);
            tip_checkin.SetActive(true);
            autoPop = true;

            // The popup does not open while the offline-reward panel is showing, or while
            // DeagGuide is still 0; the hint markers stay on so the player can open it by hand.
            if (!OfflineReward.Instance.offlineGO.activeSelf)
            {
                if (PlayerPrefs.GetInt("DeagGuide", 0) == 0)
                {
                    return;
                }
                OnOpenBtn();
            }
        }
        else
        {
            tip_main.SetActive(false);
            tip_checkin.SetActive(false);
            autoPop = false;
        }
    }


    public void OnOpenBtn()
    {
        StartCoroutine(OnOpenBtnIE());
    }

    IEnumerator OnOpenBtnIE()
    {
        // This popup pauses the game when it opens and resumes it when it closes, so it first
        // waits in real time for any other pause to end.
        while (true)
        {
            if (Time.timeScale != 0) break;
            yield return new WaitForSecondsRealtime(1);
        }

        // Prevents a second popup opening when the coroutine has been started twice.
        if (checkInPop.activeInHierarchy) yield break;

        CheckButton();
        checkInPop.SetActive(true);
        // From() grows the content from scale 0 to its current scale; SetUpdate(true) runs it on
        // unscaled time, so it still plays after timeScale is set to 0 below.
        content.DOScale(0, 0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);

        int day = PlayerPrefs.GetInt("CheckInDay", 0);
        // After seven claims the counter wraps to 0, so a new week starts with no days marked;
        // with day 3, slots 0 to 2 are marked.
        if(day >= 7)
        {
            PlayerPrefs.SetInt("CheckInDay", 0);
            day = 0;
        }

        for (int i = 0; i < day; i++)
        {
            gettedGOs[i].SetActive(true);
        }

        Time.timeScale = 0;
        FortGenerate.Instance.ResetDragFort();
    }

    public void OnCloseBtn()
    {
        // The tween runs on unscaled time because the game is paused; scale is put back to one so
        // the next From() tween grows to full size.
        content.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {

            checkInPop.SetActive(false);
            content.localScale = Vector3.one;
            Time.timeScale = 1;
        });
    }

    //领取
    public void OnClaimBtn()
    {
        // The counter is read before the increment, so rewards[day] and gettedGOs[day] refer to
        // today's slot; the wrap in OnOpenBtnIE keeps day below 7 when the popup was opened that
        // way.
        int day = PlayerPrefs.GetInt("CheckInDay", 0);
        PlayerPrefs.SetInt("CheckInDay", day + 1);
        PlayerPrefs.SetInt("NewDay", 0);
        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(rewards[day]);
        TTADManager.Instance.Get_Coins(rewards[day], "CheckIn");

        tip_main.SetActive(false);
        tip_checkin.SetActive(false);
        autoPop = false;
        gettedGOs[day].SetActive(true);
        gettedGOs[day].transform.DOScale(0, 0.2f).From().SetUpdate(true);


        claimBtn.gameObject.SetActive(false);
        adBtn.gameObject.SetActive(false);
        tomorrow.SetActive(true);

        // The second argument records whether the reward was doubled by an ad: "no" here, "yes" on
        // the ad path.
        TTADManager.Instance.Daily_Reward(day + 1, "no");
    }

    public void OnAdBtn()
    {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage()? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3);
            return;
        }
        TTADManager.Instance.Ad_Show_Event("CheckIn");
        TTADManager.Instance.Ad_Button_Click("CheckIn");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The claim only happens when the ad reports it has finished; it repeats OnClaimBtn with
        // the amount doubled.
        TTADManager.Instance.RewardFinish += () => {
            TTADManager.Instance.Ad_View("CheckIn");
            int day = PlayerPrefs.GetInt("CheckInDay", 0);
            PlayerPrefs.SetInt("CheckInDay", day + 1);
            PlayerPrefs.SetInt("NewDay", 0);
            FlyDiamond.Instance.IAP_Star(generateStarPos);
            Diamond.Instance.GetDiamond(rewards[day] * 2);
            TTADManager.Instance.Get_Coins(rewards[day] * 2, "CheckIn");

            tip_main.SetActive(false);
            tip_checkin.SetActive(false);
            autoPop = false;
            gettedGOs[day].SetActive(true);
            gettedGOs[day].transform.DOScale(0, 0.2f).From().SetUpdate(true);


            claimBtn.gameObject.SetActive(false);
            adBtn.gameObject.SetActive(false);
            tomorrow.SetActive(true);

            TTADManager.Instance.Daily_Reward(day + 1, "yes");
        };
    }

    private void CheckButton()
    {
        int newDay = PlayerPrefs.GetInt("NewDay", 0);
        //没解锁
        if(newDay <= 0)
        { 
            // With no pending claim, both buttons are hidden and only the "tomorrow" marker shows.
            claimBtn.gameObject.SetActive(false);
            adBtn.gameObject.SetActive(false);
            tomorrow.SetActive(true);
            return; 
        }

        if (newDay > 0)
        {
            claimBtn.interactable = true;
        }
        else
        {
            claimBtn.interactable = false;
        }


        // The ad button is only turned on here when an ad is ready; otherwise its interactable
        // state is left as it was.
        if (TTADManager.Instance.couldShow)
        {
            adBtn.interactable = true;
        }
    }

    IEnumerator CheckNetWork()
    {
        // The request only tests connectivity; its response body is never read.
        WWW www = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");

        yield return www;
        yield return new WaitForSecondsRealtime(3);

        // On success, CheckNewDay runs once, three real seconds after the response arrives; on
        // failure a new probe starts after 5 scaled seconds.
        if (www.error == null)
        {
            CheckNewDay();
        }
        else
        {
            yield return new WaitForSeconds(5);
            StartCoroutine(CheckNetWork());
        }
    }
}
