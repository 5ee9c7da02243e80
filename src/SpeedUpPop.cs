/*
 * Controls the speed-up popup, where stars or a rewarded ad start or extend a timed speed boost.
 * The remaining time lives in Timer.Instance.moneyTimeInt, capped at 3600 seconds. The time bar's
 * x scale is that value divided by 3600. A realtime coroutine refreshes the label and bar once a
 * second while the popup is active. firstSpeedUp records that this visit started a fresh boost, so
 * closing the popup then plays the speed-up animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SpeedUpPop : MonoBehaviour
{
    public Text starText;
    int starPrice;
    public Text remaining;
    public Button adbtn;
    public Button starbtn;

    public GameObject speedUpAnima;

    public Transform _image;
    public Transform _content;
    public Transform _timeBar;
    public Transform _adbtn;
    public Transform _starbtn;
    public Transform _back;
    public Transform timeBarFill;

    private bool firstSpeedUp = false;


    void OnEnable () {
        CheckButton ();
        Show ();

        // An active boost starts the ticking display; otherwise the label and bar show as empty.
        if (ShootShop.Instance.speedUp) {
            StartCoroutine (CountDown ());
        }
        else {
            remaining.text = "00:00";
            timeBarFill.localScale = new Vector3(0f,1f,1f);
        }
        firstSpeedUp = false;
    }

    /// <summary>
    /// The star button is enabled only when the stored star count reaches the price given by
    /// ShopManager.
    /// </summary>
    void CheckButton () {
        int starNum = PlayerPrefs.GetInt("star",0);
        // 读取加速钻石数
        starPrice = ShopManager.Instance.GetStarPrice();
        starText.text = starPrice.ToString();

        if (starNum >= starPrice) {
            // 有足够的宝石
            starbtn.interactable = true;
        }
        else  {
            starbtn.interactable = false;
        }

    }

    public void OnBackBtn () {
        gameObject.SetActive (false);
        Reset ();
        Time.timeScale = 1f;
        if (firstSpeedUp)
        {
            speedUpAnima.SetActive(true);
        }
    }

    public void OnStarBtn () {
        Diamond.Instance.UseDiamond (starPrice);
        // 加速点击
        TTADManager.Instance.Consume_Star("SpeedUp",starPrice);
        

        // A fresh boost starts at 300 seconds, so the bar tweens to 300/3600 ≈ 0.083. A boost that
        // is already active is extended instead.
        if (!ShootShop.Instance.speedUp) {
            // 加速提示首次开启
            firstSpeedUp = true;
            ShootShop.Instance.StartSpeedUp ();
            StartCountDown ();
            timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt/3600f,1f,1f),0.5f).SetUpdate(true);
        }
        else {
            AddCountDown ();
        }

        CheckButton ();

    }

    public void OnAdBtn () {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
            return;
        }
        // 加速-广告节点
        TTADManager.Instance.Ad_Show_Event("DoubleSpeed");
        // 加速-广告点击
        TTADManager.Instance.Ad_Button_Click("DoubleSpeed");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // After the ad finishes, this handler repeats the star path's start-or-extend logic.
        // CheckButton is re-run through the manager's CheckButton event.
        TTADManager.Instance.RewardFinish += delegate
        {
            TTADManager.Instance.Ad_View("DoubleSpeed");

            if (!ShootShop.Instance.speedUp)
            {
                firstSpeedUp = true;
                ShootShop.Instance.StartSpeedUp();
                StartCountDown();
                timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt / 3600f, 1f, 1f), 0.5f).SetUpdate(true).OnComplete(() =>
                {
                });
            }
            else
            {
                AddCountDown();
            }
        };

        TTADManager.Instance.CheckButton += delegate
        {
            CheckButton();
        };

    }

    /// <summary>
    /// Elements grow from 0 to full size with 0.07s staggered delays. Reset sets them back to 0 on
    /// close, so the next open animates again.
    /// </summary>
    void Show () {
        _image.DOScale (1f, 0.3f).SetEase(Ease.OutQuart).SetUpdate(true);
        _content.DOScale (1f, 0.3f).SetEase(Ease.OutQuart).SetUpdate(true).SetDelay (0.07f);
        _timeBar.DOScale (1f, 0.3f).SetEase(Ease.OutQuart).SetUpdate(true).SetDelay (0.14f);
        _adbtn.DOScale (1f, 0.3f).SetEase(Ease.OutQuart).SetUpdate(true).SetDelay (0.21f);
        _starbtn.DOScale (1f, 0.3f).SetEase(Ease.OutQuart).SetUpdate(true).SetDelay (0.28f);
        _back.DOScale (1f, 0.3f).SetEase(Ease.OutQuart).SetUpdate(true).SetDelay (0.35f);
    }

    void Reset () {
        _back.localScale = Vector3.zero;
        _adbtn.localScale = Vector3.zero;
        _timeBar.localScale = Vector3.zero;

        _content.localScale = Vector3.zero;
        _image.localScale = Vector3.zero;
        _starbtn.localScale = Vector3.zero;
    }

    public void StartCountDown () {
        Timer.Instance.StartCountDown (300f);
        StartCoroutine (CountDown ());
    }

    public void AddCountDown () {
        // Adds 300 seconds up to the 3600 cap. For example, 1200 becomes 1500, giving a bar of
        // 0.417. Anything above 3300 is set straight to 3600.
        if (Timer.Instance.moneyTimeInt > 3300) {
            Timer.Instance.StartCountDown (3600f);
        }
        else {
            Timer.Instance.StartCountDown (Timer.Instance.moneyTimeInt + 300);
            timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt/3600f,1f,1f),0.5f).SetUpdate(true);
        }
    }

    /// <summary>
    /// Loops until the coroutine is stopped, which Unity does when the popup's object is
    /// deactivated. With the boost on, the bar updates before each 1s wait; with it off, the bar
    /// updates after the wait.
    /// </summary>
    IEnumerator CountDown () {
        while (true) {
        int curByTime = Timer.Instance.moneyTimeInt;
        remaining.text = Timer.Instance.FormatTime (curByTime);
        if (ShootShop.Instance.speedUp) {
            timeBarFill.localScale = new Vector3(curByTime/3600f,1f,1f);
            yield return new WaitForSecondsRealtime (1f);
        }
        else {
            yield return new WaitForSecondsRealtime (1f);
            timeBarFill.localScale = new Vector3(curByTime/3600f,1f,1f);
        }
        }
    }
}
