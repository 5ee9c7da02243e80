/*
 * Runs the league progress bar. Points added through UpdateValue fill a slider whose maximum is
 * the current league's target, and a full bar shows the next-league button. Moving up or down a
 * league calls League, reads the new index from PlayerPrefs, resets the slider and clears the
 * screen through AllScreenKill. Current power is summed from fort shooting stats and compared with
 * a fixed table to warn before a move. The counting variant of AllScreenKill offers a downgrade
 * after a growing number of clears, and PlayerPrefs flags decide which tutorial guide opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class Progress : MonoBehaviour
{
    public Text curLevel;
    public Text nextLevel;

    public Slider slider;
    public Transform ballParent;
    public GameObject settlePop;
    public GameObject passAnima;
    public GameObject bossTip;
    public GameObject guide;
    public GameObject nextLeague;
    public GameObject suggestPop;
    public Button downButton;
    public Button upButton;
    public GameObject upgradePop;
    public GameObject downgradePop;

    float[] league_power;
    private static Progress instance;

    public static Progress Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void OnApplicationQuit()
    {
        // Drops the static reference on quit so the destroyed object is not reachable through
        // Instance.
        if (instance == null)
        {
            return;
        }
        Destroy(instance.gameObject);
        instance = null;
    }

    void Start()
    {

        Plantform.Instance.RestoreFort();

        // The saved league index picks the target used as the slider maximum; the slider is set up
        // after brick generation and before the power table is built.
        float leagueTarget = League.Instance.leagueTarget[PlayerPrefs.GetInt("league", 0)];
        BrickGenerate.Instance.GenerateInitBrick();
        InitSlider(leagueTarget);
        InitLeaguePower();//已检查

        // BuyGuide must reach 2 before the merge guide can start.
        if (PlayerPrefs.GetInt("BuyGuide", 0) != 2)
        {
            guide.SetActive(true);
            GuideManager.Instance.BuyGuide();
        }
        else if (PlayerPrefs.GetInt("MergeGuide", 0) == 0)
        {
            Instance.guide.SetActive(true);
            GuideManager.Instance.MergeGuide();
        }
    }

    void InitSlider(float leagueTarget)
    {
        slider.maxValue = leagueTarget;
        slider.value = PlayerPrefs.GetFloat("leagueProgress", 0);
        // Progress saved at or above the target shows the next-league button straight away.
        if (slider.value >= slider.maxValue)
        {
            ShowNextLeague();
        }
    }
    [HideInInspector]
    public Vector3 guidePos;
    public GameObject downgradeTip;
    public GameObject downgradeGuide;
    public void DowngradeTip()
    {
        suggestPop.SetActive(true);
        // The step-by-step downgrade tutorial opens only until DowngradeGuide has been set to 1.
        if (PlayerPrefs.GetInt("DowngradeGuide", 0) == 0)
        {
            downgradeTip.SetActive(true);
            downgradeGuide.SetActive(true);
            guide.SetActive(true);
            GuideManager.Instance.DowngradeGuide();
            
        }
    }
    public void HideDowngradeTip()
    {
        downgradeTip.SetActive(false);
    }

    public void ShowNextLeague()
    {

        nextLeague.SetActive(true);
    }

    public void OnNextLeagueBtn()
    {

        if (GuideManager.Instance)
        {
            Instance.guide.SetActive(false);
            GuideManager.Instance.powerFinger.SetActive(false);

        }
        // LeagueGuide is 2 only after UpdateValue has started the league guide, so the click guide
        // continues that tutorial.
        if (PlayerPrefs.GetInt("LeagueGuide", 0) == 2)
        {
            guide.SetActive(true);
            GuideManager.Instance.LeagueClickGuide();
        }
        suggestPop.SetActive(true);
    }

    public void OnSureBtn()
    {
        // With too little power, the first press only opens the upgrade warning; pressing again
        // while it is open goes ahead anyway.
        if (GetCurPower() < GetNextPower() && !upgradePop.activeSelf)
        {
            upgradePop.SetActive(true);
            return;
        }

        if (GuideManager.Instance)
        {
            PlayerPrefs.SetInt("LeagueGuide", 1);

            PlayerPrefs.SetInt("LeagueClickGuide", 1);
            guide.SetActive(false);
            GuideManager.Instance.powerTwoFinger.SetActive(false);

        }
        nextLeague.SetActive(false);

        suggestPop.SetActive(false);

        League.Instance.LeagueUp();

        // The new index is read back after LeagueUp so the slider maximum matches the stored
        // league.
        int nextLevel = PlayerPrefs.GetInt("league", 0);
        slider.value = 0;
        float nextLeagueTarget = League.Instance.leagueTarget[nextLevel];

        slider.maxValue = nextLeagueTarget;
        AllScreenKill();
        League.Instance.AnimaFinish += () =>
        {
        };
        // Resets the count of clears used by the downgrade offer.
        destroyNumber = 0;
    }
    public void OnDowngradeBtn()
    {
        TTADManager.Instance.Ad_Button_Click("downgrade_level_rank");
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
            return;
        }
        // Mirrors OnSureBtn: with enough power for the next league, the first press only shows the
        // downgrade warning. The ad availability check comes first.
        if (GetCurPower() >= GetNextPower() && !downgradePop.activeSelf)
        {
            downgradePop.SetActive(true);
            return;
        }
        TTADManager.Instance.Ad_Show_Event("downgrade_level_rank");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();


        // The league change happens only once the reward completes.
        TTADManager.Instance.RewardFinish += () =>
        {
            TTADManager.Instance.Ad_View("downgrade_level_rank");
            nextLeague.SetActive(false);

            suggestPop.SetActive(false);

            League.Instance.LeagueDown();

            int nextLevel = PlayerPrefs.GetInt("league", 0);
            slider.value = 0;
            float nextLeagueTarget = League.Instance.leagueTarget[nextLevel];

            slider.maxValue = nextLeagueTarget;
            AllScreenKill();
            League.Instance.AnimaFinish += () =>
            {
            };
            destroyNumber = 0;
            
        };
        
    }
    
    /// <summary>
    /// Tutorial version: moves down a league without an ad and marks the downgrade guide done.
    /// </summary>
    public void OnDowngradeBtn_Guide()
    {
        nextLeague.SetActive(false);

        suggestPop.SetActive(false);

        League.Instance.LeagueDown();

        int nextLevel = PlayerPrefs.GetInt("league", 0);
        slider.value = 0;
        float nextLeagueTarget = League.Instance.leagueTarget[nextLevel];

        slider.maxValue = nextLeagueTarget;
        AllScreenKill();
        League.Instance.AnimaFinish += () =>
        {
        };
        destroyNumber = 0;
        PlayerPrefs.SetInt("DowngradeGuide", 1);
        downgradeGuide.SetActive(false);
        guide.SetActive(false);
    }

    public void OnCancleBtn()
    {
        suggestPop.SetActive(false);
    }
    public void UpdateValue(float value)
    {
        // Values under 1 are logged and ignored.
        if (value < 1)
        {
            Debug.Log("error");
            return;
        }
        slider.value += value;
        // Progress is stored on every update so InitSlider can restore it.
        PlayerPrefs.SetFloat("leagueProgress", slider.value);


        if (slider.value >= slider.maxValue)
        {
            ShowNextLeague();

            // The league guide is offered once, only when power already covers the next league;
            // otherwise the review prompt is shown once.
            if (PlayerPrefs.GetInt("LeagueGuide", 0) == 0 && GetCurPower() >= GetNextPower())
            {
                guide.SetActive(true);
                GuideManager.Instance.LeagueGuide();
                PlayerPrefs.SetInt("LeagueGuide", 2);
            }
            else if (PlayerPrefs.GetInt("GameReview", 0) == 0)
            {
                GameReview.GoodGameGuide();
                
                PlayerPrefs.SetInt("GameReview", 1);
            }
        }
    }

    public void ClearBall()
    {
        if (ballParent)
        {
            // The count is taken first, and Destroy acts at the end of the frame, so GetChild(i)
            // still sees every child during the loop.
            int count = ballParent.childCount;
            for (int i = 0; i < count; i++)
            {

                Destroy(ballParent.GetChild(i).gameObject);
            }
        }
    }
    public void RotateFort()
    {
        Transform[] forts = Plantform.Instance.plantforms_go;

        // After the bricks are cleared, forts from index 10 onward drop their current aim and aim
        // at the nearest brick.
        for (int i = 10; i < forts.Length; i++)
        {
            if (forts[i] != null)
            {
                forts[i].GetComponent<TankController>().StopAimNearestBrick();
                forts[i].GetComponent<TankController>().AimNearestBrick();
            }
        }
    }

    /// <summary>
    /// Clears needed before the next downgrade offer; starts at 5, doubles to 10, 20 and 40, then
    /// stays at 40.
    /// </summary>
    int downCount = 5;
    int destroyNumber = 0;
    public void AllScreenKill(bool destroyTrigger)
    {
        // allScreenCD blocks repeats until ResetAllCD runs one second later on scaled time.
        if (allScreenCD)
        {
            allScreenCD = false;


            GameObject[] bricks;
            bricks = GameObject.FindGameObjectsWithTag("Brick");
            foreach (GameObject obj in bricks)
            {
                obj.GetComponent<Brick>().AllDestroied();
            }

            ClearBall();
            RotateFort();

            Alarm.Instance.StopAlarm();
            MultiHaptic.HapticHeavy();

            Invoke("ResetAllCD", 1);
            AudioManager.Instance.PlayAudio("boomb");

            // The first clear after a reset opens the speed guide if SpeedGuide is still 0.
            if (destroyNumber == 0)
            {
                if (PlayerPrefs.GetInt("SpeedGuide", 0) == 0)
                {
                    guide.SetActive(true);
                    GuideManager.Instance.BeatGuide();
                }
            }
            destroyNumber++;
            // With downCount at 5, the fifth clear resets the count, raises the threshold to 10
            // and, above league 0, opens the downgrade suggestion.
            if (destroyNumber >= downCount)
            {
                destroyNumber = 0;


                if (downCount < 40)
                {
                    downCount *= 2;
                }

                if (PlayerPrefs.GetInt("league", 0) > 0)
                {
                    DowngradeTip();
                }
            }
        }
    }

    /// <summary>
    /// Same clear without counting; the league change handlers call this one.
    /// </summary>
    public void AllScreenKill()
    {
        if (allScreenCD)
        {
            allScreenCD = false;


            GameObject[] bricks;
            bricks = GameObject.FindGameObjectsWithTag("Brick");
            foreach (GameObject obj in bricks)
            {
                obj.GetComponent<Brick>().AllDestroied();
            }

            ClearBall();
            RotateFort();

            Alarm.Instance.StopAlarm();
            MultiHaptic.HapticHeavy();

            Invoke("ResetAllCD", 1);
            AudioManager.Instance.PlayAudio("boomb");
        }
    }
    bool allScreenCD = true;
    void ResetAllCD()
    {
        allScreenCD = true;
    }
    void Update()
    {
        // Pressing A runs the same clear.
        if (Input.GetKeyDown(KeyCode.A))
        {
            AllScreenKill();
        }

    }

    private void InitLeaguePower()
    {
        // Power needed per league, read by GetNextPower at the league index + 1.
        league_power = new float[]{
            6,
            6,
            42,
            90,
            208,
            516,
            1334,
            3545,
            9613,
            27351,
            81224,
            251052,
            805462,
            2676617,
            7704834,
            22292654,
            64788024,
            189028590,
            553433749,
            1625347545,
            4786648360,
            14132009707,
            41817905966,
            123999157804,
            368380832824,
            1096301388340,
            3267821609710,
            9755051997383,
            29160639346615,
            87280809338813,
            261551480812980,
            784654435176879,
            2356415280031331,
            7083527406880822,
            21313083560367793,
            64182829117960900,
            193439922751593000,
            583456561968521000,
            1761117761833240000,
            5319479016037890000,
            16078123686985000000,
            48626518005633900000f,
            147153121869355000000f,
            445565952815237000000f,
            1349862495532090000000f,
            4091582653378320000000f,
            12408169244788000000000f,
            37646913140299600000000.0f,
            1142740735461260000000000f,
            3470200392641400000000000f,
            10542468384391900000000000f,
            31627404506056500000000000f,
            94882223963539900000000000f
                };
    }


    public GameObject settleObject;
    public float GetCurPower()
    {
        Transform[] forts = Plantform.Instance.plantforms_go;
        float hour_sumDamage = 0;
        for (int i = 0; i < forts.Length; i++)
        {

            // Forts whose name contains Package are skipped.
            if (forts[i] != null && !forts[i].name.Contains("Package"))
            {
                ShootBall sb_temp = forts[i].GetComponentInChildren<ShootBall>();
                // Each fort adds shootAtack × (1 / shootRate) × shootNumber; attack 10, rate 0.5
                // and 2 shots give 10 × 2 × 2 = 40.
                hour_sumDamage += sb_temp.shootAtack * (1 / sb_temp.shootRate) * sb_temp.shootNumber;
            }
        }

        float upAddition = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
        float addition = (100 + PlayerPrefs.GetFloat("rankAddition_ATK", 0)) / 100;
        // The sum is scaled by the shop bonus for upLevel and the percent bonus: 40 with
        // upAddition 1.2 and rankAddition_ATK 10 gives 40 × 1.2 × 1.1 = 52.8.
        return hour_sumDamage * upAddition * addition;
    }

    public float GetNextPower()
    {
        int leagueLevel = PlayerPrefs.GetInt("league", 0) + 1;

        // League 0 reads entry 1, so the first requirement is 6.
        return league_power[leagueLevel];
    }

    public bool GetFull()
    {
        if (slider.value >= slider.maxValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
