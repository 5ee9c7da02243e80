/*
 * Shows a paused popup offering one of two rewards: a four-fort package (type 1) or a fivefold
 * earnings buff (type 2). Each can be paid for with a rewarded ad or with stars. Enabling the
 * popup freezes time, reveals the chosen panel, prices and enables the star buttons, and scales
 * the panels in with unscaled tweens. OnBackBtn hides the popup, restarts the event countdown and
 * resumes time, and disabling resets the scales to zero for the next showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class EventPop : MonoBehaviour
{
    public Text starText1;
    public Text starText2;
    private int starPrice;
    public GameObject package;
    public GameObject earnings;
    public Transform back;

    public Button adbtn_package;
    public Button adbtn_earnings;
    public Button starbtn_package;
    public Button starbtn_earnings;
    /// <summary>
    /// The caller sets type before enabling the popup. Any value other than 1 or 2 leaves both
    /// panels hidden.
    /// </summary>
    [HideInInspector]
    public int type = 1;
    void OnEnable()
    {
        // Game time stops while the popup is open, so its tweens must run on unscaled time.
        Time.timeScale = 0f;
        if (type == 1)
            package.SetActive(true);
        if (type == 2)
            earnings.SetActive(true);

        CheckButton();
        Show();
    }
    void CheckButton()
    {
        int star = PlayerPrefs.GetInt("star", 0);
        starPrice = ShopManager.Instance.GetStarPrice();
        starText1.text = starPrice.ToString();
        starText2.text = starPrice.ToString();
        // One price applies to both offers. For example, 30 stars at a price of 25 enables both
        // star buttons; 20 stars disables both.
        if (star >= starPrice)
        {
            starbtn_package.interactable = true;
            starbtn_earnings.interactable = true;
        }
        else
        {
            starbtn_package.interactable = false;
            starbtn_earnings.interactable = false;
        }

    }
    void OnDisable()
    {
        package.SetActive(false);
        earnings.SetActive(false);
        // Zeroing the scales makes Show grow the panels from nothing each time the popup reopens.
        Reset();
    }

    public void OnBackBtn()
    {
        gameObject.SetActive(false);//隐藏
        Eventt.Instance.DelayMove();//事件倒计时
        // Time always resumes at 1, whatever the scale was before the popup paused it.
        Time.timeScale = 1f;
    }

    //五倍收益

    public void OnAdBtn_Earning()
    {
        //播放广告
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);

            return;
        }
        TTADManager.Instance.Ad_Show_Event("UFO_Earningx5");
        TTADManager.Instance.Ad_Button_Click("UFO_Earningx5");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The buff is granted and the popup closed only from the ad's reward callback.
        TTADManager.Instance.RewardFinish += () =>
        {
            TTADManager.Instance.Ad_View("UFO_Earningx5");

            FlyDiamond.Instance.StartAddtionBuff();
            ObjectManager.Instance.fiveAnima.SetActive(true);//炫光效果
            OnBackBtn();

        };

    }
    /// <summary>
    /// Spends the starPrice read in CheckButton when the popup was enabled, which CheckButton found
    /// affordable at that point.
    /// </summary>
    public void OnStarBtn_Earning()
    {
        //扣除消耗
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("Earningx5", starPrice);
        //开启事件
        FlyDiamond.Instance.StartAddtionBuff();

        ObjectManager.Instance.fiveAnima.SetActive(true);
        OnBackBtn();

    }
    //4机甲打包
    public void OnAdBtn_Package()
    {
        //播放广告
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);

            return;
        }
        TTADManager.Instance.Ad_Show_Event("UFO_FortPackage");
        TTADManager.Instance.Ad_Button_Click("UFO_FortPackage");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The package is generated only once the reward callback fires.
        TTADManager.Instance.RewardFinish += () =>
        {
            TTADManager.Instance.Ad_View("UFO_FortPackage");
            PackageManager.Instance.GenerateByEvent();
            OnBackBtn();

        };

    }
    public void OnStarBtn_Package()
    {
        //扣除消耗
        Diamond.Instance.UseDiamond(starPrice);
        TTADManager.Instance.Consume_Star("FortPackage", starPrice);

        PackageManager.Instance.GenerateByEvent();
        OnBackBtn();

    }


    void Show()
    {

        package.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        // SetUpdate(true) makes the tweens run while timeScale is 0. The delays of 0, 0.1 and 0.2s
        // stagger the package panel, the earnings panel and the back button.
        earnings.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.1f);
        back.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.2f);
    }
    void Reset()
    {
        back.localScale = Vector3.zero;
        package.transform.localScale = Vector3.zero;
        earnings.transform.localScale = Vector3.zero;
    }
}
