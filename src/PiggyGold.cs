/*
 * Runs a piggy bank whose gold is stored in the PlayerPrefs string "PiggyGold" and shown on a
 * slider capped at twice the current league's target. Opening the popup pauses the game. A claim
 * goes through a rewarded ad, and its completion pays a tenth of the bank through FlyDiamond and
 * empties it. Start reads League.Instance.leagueTarget, so League must already be set up by then.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PiggyGold : MonoBehaviour
{
    public Text gold;
    public Slider goldSlider;
    /// <summary>
    /// Per-league slider caps, indexed by the "league" PlayerPrefs value.
    /// </summary>
    private float[] leagueMax;
    public GameObject piggyPop;
    public Transform scalePop;
    public Button claimBtn;
    public Text claimStar;
    private GameObject audioGO;

    /// <summary>
    /// Passed to Consume_Star when a claim's ad finishes.
    /// </summary>
    private int starPrice = 3;//领取花费钻石数量

    private static PiggyGold instance;
    public static PiggyGold Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        InitLeagueMax();
        UpdateUI();
    }

    //获得存钱罐金币
    public void GetGold(float number)
    {
        float _d = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        _d += number;
        goldSlider.value = _d;
        gold.text = "$" + Conversion.StringUnit(_d);
        PlayerPrefs.SetString("PiggyGold", _d.ToString("0"));
        // UpdateUI re-sets the slider and label, so the values just written above are replaced.
        UpdateUI();
    }
    //获得存钱罐钱币后操作
    public void UseGold()
    {
        float _d = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        // Pays out a tenth of the bank: 10000 banked passes 1000.
        FlyDiamond.Instance.DestroyBrick(transform, _d / 10, true, true, false);
        gold.text = "0$";
        goldSlider.value = 0;
        PlayerPrefs.SetString("PiggyGold", "0");
        UpdateUI();
    }
    //更新UI
    public void UpdateUI()
    {
        float _d = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        int _l = PlayerPrefs.GetInt("league", 0);
        // The league index must lie within leagueMax.
        goldSlider.maxValue = leagueMax[_l];
        goldSlider.value = _d;
        // Slider clamps value to maxValue, so a bank at or above the cap shows the cap, without
        // "$". With a league target of 5000, the cap is 10000.
        if (goldSlider.value == goldSlider.maxValue)
        {
            gold.text = Conversion.StringUnit(goldSlider.maxValue);
        }
        else
        {
            gold.text = Conversion.StringUnit(_d) + "$";
        }
    }
    //初始化各联赛最大值
    private void InitLeagueMax()
    {
        float[] _l = League.Instance.leagueTarget;
        // Cloned so that doubling leaves League's own array untouched.
        leagueMax = (float[])_l.Clone();
        for (int i = 0; i < leagueMax.Length; i++)
        {
            leagueMax[i] *= 2;
        }
    }

    //打开存钱罐Btn
    public void OnPiggyBtn()
    {
        CheckClaimBtn();
        piggyPop.SetActive(true);
        Time.timeScale = 0f;
        // Grows on unscaled time, since the game is paused. OnBackBtn resets the scale to zero so
        // the next open grows again.
        scalePop.DOScale(1.2f, 0.3f).SetUpdate(true).SetEase(Ease.OutBack);
        // Kept so that closing or claiming can stop the opening sound.
        audioGO = AudioManager.Instance.PlayAudio("openPiggyAudio");
    }
    //关闭存钱罐Btn
    public void OnBackBtn()
    {
        scalePop.localScale = Vector3.zero;
        piggyPop.SetActive(false);
        Time.timeScale = 1f;
        if (audioGO != null)
        {
            Destroy(audioGO);
        }
    }
    //领取按钮
    public void OnClaimBtn()
    {
        // Without a ready ad, only a tip is shown.
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3);
            return;
        }
        TTADManager.Instance.Ad_Show_Event("PiggyGold");
        TTADManager.Instance.Ad_Button_Click("PiggyGold");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // Runs after the reward: it reports the star cost, pays out and empties the bank, then
        // closes the popup, which also resumes time and stops the opening sound, and plays the
        // claim sound.
        TTADManager.Instance.RewardFinish += delegate
        {
            TTADManager.Instance.Ad_View("PiggyGold");
            TTADManager.Instance.Consume_Star("Piggy", starPrice);
            UseGold();
            OnBackBtn();
            AudioManager.Instance.PlayAudio("getPiggyAudio");
            if (audioGO != null)
            {
                Destroy(audioGO);
            }
        };
    }
    //检查领取Btn
    private void CheckClaimBtn()
    {
    }
}
