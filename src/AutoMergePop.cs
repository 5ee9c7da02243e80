/*
 * Runs a timed auto-merge on the fort platforms, bought with stars or a rewarded ad. A countdown
 * coroutine shows the time left and starts a second coroutine that merges one matching pair per
 * tick. The countdown stops both coroutines when it reaches zero. `remainTime` holds the seconds
 * left. It is written to PlayerPrefs when the app pauses or quits, and `Start` resumes it minus
 * the offline time. `MergeFort` marks both slots as merging and tweens the two forts together. It
 * then spawns the next-level fort in the first slot and saves the layout.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoMergePop : MonoBehaviour
{
    public Text starText;
    /// <summary>
    /// Set by `CheckButton` each time the popup opens, and spent later by `OnStarBtn`, so opening
    /// the popup must come before a star purchase.
    /// </summary>
    int starPrice;//星星价格
    public GameObject autoMergePop;
    public Transform popTrans;
    public Button adBtn;
    public Button starBtn;

    public GameObject cdGo;
    public Text cdText;
    [HideInInspector]
    public int remainTime;

    public static AutoMergePop Instance
    {
        get { return instance; }
    }
    static AutoMergePop instance;

    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Resumes a saved run minus offline time: with 300 saved and 120 offline, the run restarts
        // at 180. If offline time covers the saved value, the pref is cleared instead.
        int seconds = OfflineReward.Instance.OfflineTime_Seconds();
        int mergeTime = PlayerPrefs.GetInt("AutoMergeTime", 0);
        if(mergeTime != 0)
        {
            if (mergeTime > seconds)
            {
                mergeTime -= seconds;
                // Cleared so `StartAutoMerge` uses only `mergeTime` and does not add anything to
                // it.
                remainTime = 0;
                StartAutoMerge(mergeTime);
            }
            else
            {
                remainTime = 0;
                PlayerPrefs.SetInt("AutoMergeTime", 0);
            }
        }
    }

    public void OnOpenBtn()
    {
        CheckButton();
        autoMergePop.SetActive(true);

        PlayerPrefs.SetInt("AutoMergeGuide", 1);
        if(GuideManager.Instance)
        {
            Progress.Instance.guide.SetActive(false);
            GuideManager.Instance.autoMergeFinger.SetActive(false);
        }

        // `From()` grows the panel from scale 0 to its current scale; `SetUpdate(true)` lets it
        // animate while `Time.timeScale` is 0.
        popTrans.DOScale(0, 0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void OnCloseBtn()
    {
        // Restores time if the ad flow paused it before the popup closed.
        if (Time.timeScale == 0)
            Time.timeScale = 1;

        popTrans.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(()=> {
            autoMergePop.SetActive(false);
            // Resets the scale after the shrink tween, so the next `From()` animation has full
            // size to grow to.
            popTrans.localScale = Vector3.one;
        });
    }

    public void OnAdBtn()
    {
        if(!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later",3);
            return;
        }

        // Game time is frozen while the ad plays; the reward callback sets it back to 1.
        Time.timeScale = 0;
        TTADManager.Instance.Ad_Show_Event("AutoMerge");
        TTADManager.Instance.Ad_Button_Click("AutoMerge");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += delegate {
            TTADManager.Instance.Ad_View("AutoMerge");
            StartAutoMerge(600);
            OnCloseBtn();
            Time.timeScale = 1;
        };
        TTADManager.Instance.CheckButton += delegate
        {
            CheckButton();
        };
    }

    public void OnStarBtn()
    {
        // Spends the price cached by the last `CheckButton`; the star button is only interactable
        // when that price was affordable.
        Diamond.Instance.UseDiamond(starPrice);
        CheckButton();
        TTADManager.Instance.Consume_Star("AutoMerge", starPrice);
        StartAutoMerge(600);
        OnCloseBtn();
    }

    public void StartAutoMerge(int t)
    {
        StopCoroutine("AutoMergeCD");
        StopCoroutine("AutoMerge");
        // A 600-second purchase adds to any time left (250 left becomes 850). Any other value is
        // dropped while a run is active, so the run continues from `remainTime`.
        if(remainTime!=0 && t != 600) {
            t = 0;
        }
        // Coroutines are started by string name so the `StopCoroutine` calls above can stop them
        // by the same name.
        StartCoroutine("AutoMergeCD", remainTime+t);
    }

    IEnumerator AutoMergeCD(int time)
    {
        cdGo.SetActive(true);
        StartCoroutine("AutoMerge");
        while(time>0)
        {
            // Updated before each wait so a pause or quit saves the seconds still to run.
            remainTime = time;
            cdText.text = Timer.Instance.FormatTime(time);
            // Real-time wait, so the countdown keeps running even while `Time.timeScale` is 0.
            yield return new WaitForSecondsRealtime(1f);
            time--;
        }
        AutoMergeFinish();
    }

    /// <summary>
    /// 自动合并结束
    /// </summary>
    void AutoMergeFinish()
    {
        cdGo.SetActive(false);
        StopCoroutine("AutoMerge");
        remainTime = 0;
    }

    /// <summary>
    /// 检查按钮点击状态(价格、广告)
    /// </summary>
    void CheckButton()
    {
        //获取星星数量
        int minestar = PlayerPrefs.GetInt("star", 0);
        starPrice = ShopManager.Instance.GetStarPrice();
        starText.text = starPrice.ToString();
        if (minestar >= starPrice)
            starBtn.interactable = true;
        else
            starBtn.interactable = false;
    }

    void OnApplicationQuit()
    {
        // Saved here and on pause so `Start` can resume the countdown on the next launch.
        PlayerPrefs.SetInt("AutoMergeTime", remainTime);
    }

    void OnApplicationPause(bool isPause)
    {
        if(isPause)
            PlayerPrefs.SetInt("AutoMergeTime", remainTime);
    }

    IEnumerator AutoMerge()
    {
        while (true)
        {
            // Scaled wait, so merging halts while the game is paused even though the countdown
            // continues.
            yield return new WaitForSeconds(0.5f);
            Transform fort1 = null;
            Transform fort2 = null;

            Transform[] plantforms_go = Plantform.Instance.plantforms_go;
            // Scans slots 0–9 for the first idle (state 0), non-"Package" fort with a later idle
            // twin of the same name. At most one pair is merged per tick.
            for (int i = 0; i <= 9; i++)
            {
                if (plantforms_go[i] != null && Plantform.Instance.goState[i] == 0 && !plantforms_go[i].name.Contains("Package"))
                {
                    fort1 = plantforms_go[i];
                    for (int j = i + 1; j <= 9; j++)
                    {
                        if (plantforms_go[j] != null && Plantform.Instance.goState[j] == 0 && !plantforms_go[j].name.Contains("Package"))
                        {
                            // Skips forts whose `fortLv` equals `forts.Length`, because that level
                            // is used as the index of the next prefab and would fall past the
                            // array's end.
                            if (plantforms_go[j].name == fort1.name && fort1.Find("RealTank").GetComponent<ShootBall>().fortLv!= Plantform.Instance.forts.Length)
                            {
                                fort2 = plantforms_go[j];
                                break;
                            }
                        }
                    }
                    if (fort2 != null)
                    {
                        MergeFort(fort1, fort2);
                        break;
                    }
                }
            }
        }
    }

    void MergeFort(Transform fort1, Transform fort2)
    {
        // The current `fortLv` is used directly as the index of the next prefab. Its value + 1 is
        // what is compared to `maxFortLv`: at `fortLv` 3 the code spawns `forts[3]` and records 4.
        int nextFortLevel = fort1.Find("RealTank").GetComponent<ShootBall>().fortLv;
        int nextPlantIndex = fort1.GetComponent<TankMerge>().plantformIndex;
        int plantformIndex = fort2.GetComponent<TankMerge>().plantformIndex;

        // Marking both slots busy keeps the auto-merge scan from picking them again while the
        // tweens run.
        Plantform.Instance.goState[nextPlantIndex] = 2;//2表示合并态
        Plantform.Instance.goState[plantformIndex] = 2;
        AudioManager.Instance.PlayAudio("mergeFortAudio");

        Vector3 nextPos = fort1.position;
        // Each fort steps 0.5 units outward in 0.15 s and then slides to `fort1`'s position in 0.2
        // s. All slot updates wait for `fort2`'s last tween.
        fort1.DOMove(nextPos - new Vector3(0.5f, 0, 0), 0.15f).OnComplete(()=>
        {
        fort1.DOMove(nextPos, 0.2f);
        });

        fort2.DOMove(nextPos + new Vector3(0.5f, 0, 0), 0.15f).OnComplete(()=>
        {
        fort2.DOMove(nextPos, 0.2f).OnComplete(() =>
        {
            Plantform.Instance.goState[nextPlantIndex] = 0;
            Plantform.Instance.goState[plantformIndex] = 0;
            // `fort2`'s slot is emptied, and `GenerateFort` fills `fort1`'s slot with the new fort
            // before the two old objects are destroyed.
            Plantform.Instance.plantforms_go[plantformIndex] = null;
            MergeEffect(nextPos + new Vector3(0, 0.2f, 0));
            FortGenerate.Instance.GenerateFort(nextPlantIndex, Plantform.Instance.forts[nextFortLevel].gameObject);

            Plantform.Instance.SaveFort();

            // The merge popup and level report appear only when this merge reaches a new highest
            // level.
            if ((nextFortLevel + 1) > PlayerPrefs.GetInt("maxFortLv", 1))
            {
                TTADManager.Instance.Update_Level(nextFortLevel + 1);
                PlayerPrefs.SetInt("maxFortLv", nextFortLevel + 1);
                Instantiate(PopManager.Instance.MergePop, GameObject.Find("CanvasTop").transform);
            }

            Destroy(fort1.gameObject);
            Destroy(fort2.gameObject);

            // The guides fire on the first merge that reaches level index 2 or 6 while their prefs
            // are still 0.
            if (nextFortLevel == 2 && PlayerPrefs.GetInt("AimGuide", 0) == 0) {
                Progress.Instance.guide.SetActive(true);
                GuideManager.Instance.AimGuide();
                LevelMode.Instance.CheckChallengeAfter();
            }
            if (nextFortLevel == 6 && PlayerPrefs.GetInt("ChallengeGuide", 0) == 0)
            {
                PlayerPrefs.SetInt("ChallengeGuide", 2);
                Progress.Instance.guide.SetActive(true);
                GuideManager.Instance.ChallangeGuide();
            }
        });
        });
        
    }

    void MergeEffect(Vector3 pos)
    {
        // The level-up particle instance removes itself after 2 seconds.
        Destroy(Instantiate(PSManager.Instance.LevelUp, pos, Quaternion.identity), 2);
    }
}
