/*
 * Runs a prize wheel that pauses the game while it is open. A spin is paid either by a rewarded
 * ad, limited by the persisted FreeTurnTable count (3 by default), or by premium currency, whose
 * price starts at 5 and rises by 5 per paid spin up to 20 and is stored in buyStarNumTable. Each
 * spin calls GetReward, which rolls the prize, replaces the TurnReward event with that prize's
 * handler and returns a target angle; the wheel's foreground turns there over three unscaled
 * seconds and the handler fires when it stops. The bounds array holds highlight objects that are
 * hidden before a spin and shown by the prize handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurnTable : MonoBehaviour
{
    public GameObject turntableGO;
    public Transform turntable;
    public Transform fg;
    public Button adBtn;
    public Button starBtn;
    public Button backBtn;
    public Transform generatePos;
    public Text freeCountText;
    public Text starNum;
    public GameObject[] bounds;

    private static TurnTable instance;
    public static TurnTable Instance { get { return instance; } }
    void Awake()
    {
        instance = this;

        // The price persists between sessions, so the escalation carries over; the label shows the
        // price of the next paid spin.
        buyStarNum = PlayerPrefs.GetInt("buyStarNumTable", 5);
        starNum.text = buyStarNum.ToString();
    }

    public delegate void TurnRewardDe();
    /// <summary>
    /// Holds only the current prize: GetReward sets it to null before subscribing, so a spin never
    /// also pays an earlier prize.
    /// </summary>
    public event TurnRewardDe TurnReward;

    public void OnBackBtn()
    {
        turntable.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() => {

            turntableGO.SetActive(false);
            turntable.localScale = Vector3.one;
            Time.timeScale = 1;
        });
    }

    public void OnOpenBtn()
    {
        CheckButton();
        turntableGO.SetActive(true);
        turntable.DOScale(0, 0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);
        // Resets the foreground to zero so each spin's absolute target angle is reached from the
        // same start.
        fg.localRotation = Quaternion.Euler(0, 0, 0);
        int free = PlayerPrefs.GetInt("FreeTurnTable", 3);
        freeCountText.text = "(" + free + "/3)";
        if (free <= 0)
        {
            adBtn.interactable = false;
            // When no free ad spins are left, the current currency price is passed to
            // TurnAbleFree.
            TTADManager.Instance.TurnAbleFree(buyStarNum);
        }
        // The pause comes after the opening tween starts; every tween here uses unscaled time, so
        // the wheel still animates.
        Time.timeScale = 0;
    }

    public void OnAdBtn()
    {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3);
            return;
        }

        // Hides the previous spin's prize highlight.
        for (int i = 0; i < bounds.Length; i++)
        {
            bounds[i].SetActive(false);
        }

        TTADManager.Instance.Ad_Show_Event("TurnTable");
        TTADManager.Instance.Ad_Button_Click("TurnTable");

        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += () => {
            InCreateCount();
            TTADManager.Instance.Ad_View("TurnTable");
            // Both buttons stay locked for the three-second spin; the back button comes back in
            // the completion callback and the currency button through CheckButton.
            backBtn.interactable = false;
            starBtn.interactable = false;
            fg.DOLocalRotate(new Vector3(0, 0, GetReward()), 3).SetUpdate(true).OnComplete(() => {
                TurnReward?.Invoke();
                CheckButton();
                backBtn.interactable = true;
                // CheckButton runs before this decrement, so the check below is what disables the
                // ad button after the last free spin.
                int free = PlayerPrefs.GetInt("FreeTurnTable", 3) - 1;
                PlayerPrefs.SetInt("FreeTurnTable", free);
                freeCountText.text = "(" + free + "/3)";
                if (free <= 0) adBtn.interactable = false;
            });
        };
    }

    //累计次数
    private void InCreateCount()
    {
        // Both spin paths report daily-task action "6" through the activity object's
        // sendDailyTaskAction method.
        TTADManager.GetActivity().Call("sendDailyTaskAction", "6");
    }

    /// <summary>
    /// Starts at 5 but is overwritten from PlayerPrefs in Awake.
    /// </summary>
    private int buyStarNum = 5;
    public void OnStarBtn()
    {
        InCreateCount();
        for (int i = 0; i < bounds.Length; i++)
        {
            bounds[i].SetActive(false);
        }

        // The current price is charged before it rises: a price of 5 charges 5 and the next spin
        // costs 10; at 20 it stays 20.
        Diamond.Instance.UseDiamond(buyStarNum);
        TTADManager.Instance.Consume_Star("TurnTable", buyStarNum);
        if (buyStarNum < 20)
        {
            buyStarNum += 5;
        }
        PlayerPrefs.SetInt("buyStarNumTable", buyStarNum);
        starNum.text = buyStarNum.ToString();

        backBtn.interactable = false;
        starBtn.interactable = false;
        fg.DOLocalRotate(new Vector3(0, 0, GetReward()), 3).SetUpdate(true).OnComplete(() => {
            TurnReward?.Invoke();
            backBtn.interactable = true;
            CheckButton();
        });
    }

    private void CheckButton()
    {
        // Affordability reads the "star" PlayerPrefs value directly and compares it with the
        // current price.
        if (PlayerPrefs.GetInt("star", 0) >= buyStarNum)
        {
            starBtn.interactable = true;
        }
        else
        {
            starBtn.interactable = false;
        }


        if (PlayerPrefs.GetInt("FreeTurnTable", 3) > 0)
        {
            adBtn.interactable = true;
        }
        else
        {
            adBtn.interactable = false;
        }
    }

    private int GetReward()
    {
        // rnd is 0 to 99, so the odds are 1% large coins, 2% 20 diamonds, 2% smaller coins, 35%
        // package, 30% cannon buff and 30% speed.
        int rnd = UnityEngine.Random.Range(0, 100);
        if (rnd >= 0 && rnd < 1)//一万金币
        {
            // Subtracting 1440 adds four full turns before the wheel stops in the sector;
            // Range(-213, -145) gives -213 to -146, so the target lies between -1653 and -1586.
            rnd = UnityEngine.Random.Range(-213, -145) - 1440;
            TurnReward = null;
            TurnReward += BigGoldReward;
            return rnd;
        }
        else if (rnd >= 1 && rnd < 3)//20钻石
        {
            rnd = UnityEngine.Random.Range(-331, -385) - 1440;
            TurnReward = null;
            TurnReward += () => {
                FlyDiamond.Instance.IAP_Star(generatePos);
                Diamond.Instance.GetDiamond(20);
                TTADManager.Instance.Get_Coins(20, "TurnTable");
                bounds[0].SetActive(true);
            };
            return rnd;
        }
        else if (rnd >= 3 && rnd < 5)//几千金币
        {
            rnd = UnityEngine.Random.Range(-273, -331) - 1440;
            TurnReward = null;
            TurnReward += SmallGoldReward;
            return rnd;
        }
        else if (rnd >= 5 && rnd < 40)//大礼包
        {
            rnd = UnityEngine.Random.Range(-25, -85) - 1440;
            TurnReward = null;
            TurnReward += () => {
                PackageManager.Instance.GenerateByEvent();
                bounds[1].SetActive(true);
            };
            return rnd;
        }
        else if (rnd >= 40 && rnd < 70)//炮
        {
            rnd = UnityEngine.Random.Range(-85, -145) - 1440;
            TurnReward = null;
            TurnReward += () => {
                FlyDiamond.Instance.StartAddtionBuff();
                ObjectManager.Instance.fiveAnima.SetActive(true);
                bounds[2].SetActive(true);
            };
            return rnd;
        }
        else if (rnd >= 70 && rnd < 100)//速度
        {
            rnd = UnityEngine.Random.Range(-213, -273) - 1440;
            TurnReward = null;
            TurnReward += () =>
            {
                // Adds 150 to the remaining countdown, capped at 1800: 1000 becomes 1150, 1700
                // becomes 1800, and 0 starts at 150.
                int number = Timer.Instance.moneyTimeInt;
                ObjectManager.Instance.speedAnima.SetActive(true);
                if (number != 0)
                {
                    ShootShop.Instance.StartSpeedUp();

                    if (number > 900 * 2 - 150) Timer.Instance.StartCountDown(900 * 2);
                    else Timer.Instance.StartCountDown(number + 150);
                }
                else
                {
                    ShootShop.Instance.StartSpeedUp();
                    Timer.Instance.StartCountDown(150);
                }
                bounds[4].SetActive(true);
            };
            return rnd;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The coin amount is the persisted TotalLevel (defaulting to the platform's high level) times
    /// a factor times 60 * 1440, divided by 3. In mode "A" the factor is maxFortLv itself,
    /// otherwise it is offlineScore[maxFortLv - 1]. With TotalLevel 2 and maxFortLv 3 in mode A: 2
    /// * 3 * 60 * 1440 = 518400, and one third is 172800.
    /// </summary>
    private void BigGoldReward()
    {
        string a = PlayerPrefs.GetString("incremental", "A");
        float eachFortTotalAddition = Plantform.Instance.GetTotalLevel() * 30 * 1440;
        if ("A".Equals(a))
        {
            int p = PlayerPrefs.GetInt("maxFortLv", 1);
            eachFortTotalAddition = PlayerPrefs.GetFloat("TotalLevel", Plantform.Instance.GetHighLevel()) * p * 60 * 1440;
        }
        else
        {
            int index = PlayerPrefs.GetInt("maxFortLv", 1);
            eachFortTotalAddition = PlayerPrefs.GetFloat("TotalLevel", Plantform.Instance.GetHighLevel()) * OfflineReward.Instance.offlineScore[index - 1] * 60 * 1440;
        }
        float h = eachFortTotalAddition / 3;
        FlyDiamond.Instance.DestroyBrick(generatePos, h, false, true);
        bounds[3].SetActive(true);
    }
    /// <summary>
    /// Same formula as BigGoldReward with 240 in place of 1440, so one sixth as much: the inputs
    /// above give 86400 / 3 = 28800.
    /// </summary>
    private void SmallGoldReward()
    {
        string a = PlayerPrefs.GetString("incremental", "A");
        float eachFortTotalAddition = Plantform.Instance.GetTotalLevel() * 30 * 240;
        if ("A".Equals(a))
        {
            int p = PlayerPrefs.GetInt("maxFortLv", 1);
            eachFortTotalAddition = PlayerPrefs.GetFloat("TotalLevel", Plantform.Instance.GetHighLevel()) * p * 60 * 240;
        }
        else
        {
            int index = PlayerPrefs.GetInt("maxFortLv", 1);
            eachFortTotalAddition = PlayerPrefs.GetFloat("TotalLevel", Plantform.Instance.GetHighLevel()) * OfflineReward.Instance.offlineScore[index - 1] * 60 * 240;
        }
        float h = eachFortTotalAddition / 3;
        FlyDiamond.Instance.DestroyBrick(generatePos, h, false, true);
        bounds[5].SetActive(true);
    }
}
