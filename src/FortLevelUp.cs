/*
 * Shows a popup that compares the current fort sprite with the one `add` levels higher, pauses the
 * game, and offers a rewarded ad. OpenPop clears all four events first, so callers subscribe after
 * calling it and only the current popup's listeners fire. ClosePop raises the back events, and a
 * completed ad raises the finish events with addLevel. The Quick events also resume time.
 */
using UnityEngine;
using UnityEngine.UI;

public class FortLevelUp : MonoBehaviour
{
    private static FortLevelUp instance;
    public GameObject fortLevelUpPop;
    public Image curFort;
    public Image nextFort;
    public Button adBtn;
    private int addLevel;

    public static FortLevelUp Instance => instance;
    private void Awake()
    {
        instance = this;
    }

    public delegate void AdDe(int level);
    public event AdDe AdFinish;

    public delegate void AdBackDe();
    public event AdBackDe AdBack;

    public delegate void AdDeQuick(int level);
    public event AdDeQuick AdFinishQuick;

    public delegate void AdBackDeQuick();
    public event AdBackDeQuick AdBackQuick;

    public void OpenPop(int level, int add)
    {
        AdFinish = null;
        AdBack = null;
        AdFinishQuick = null;
        AdBackQuick = null;
        addLevel = add;
        // fortSprite is indexed from zero, so level 1 uses the first sprite. level + add must not
        // exceed the array length.
        curFort.sprite = ShopManager.Instance.fortSprite[level - 1];
        nextFort.sprite = ShopManager.Instance.fortSprite[level + add - 1];
        fortLevelUpPop.SetActive(true);
        Time.timeScale = 0;
    }
    public void ClosePop()
    {
        fortLevelUpPop.SetActive(false);
        if (AdBack != null)
        {
            AdBack.Invoke();
        }
        // Time resumes here only when the shop panel is closed; the Quick path further down
        // resumes it in either case.
        if (!ShootShop.Instance.shop.activeSelf) Time.timeScale = 1;
        if (AdBackQuick != null)
        {
            AdBackQuick.Invoke();
            Time.timeScale = 1;
        }
    }
    public void OnAdBtn(int level)
    {
        fortLevelUpPop.SetActive(false);
        TTADManager.Instance.Ad_Show_Event("FortLevelUp");
        TTADManager.Instance.Ad_Button_Click("FortLevelUp");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // This handler runs when TTADManager raises RewardFinish after the ad.
        TTADManager.Instance.RewardFinish += delegate ()
        {
            TTADManager.Instance.Ad_View("FortLevelUp");
            if (AdFinish != null)
            {
                AdFinish.Invoke(addLevel);
            }
            if (AdFinishQuick != null)
            {
                AdFinishQuick.Invoke(addLevel);
                Time.timeScale = 1;
            }
            // addLevel is cleared after it has been delivered to the listeners.
            addLevel = 0;
            fortLevelUpPop.SetActive(false);
            ShootShop.Instance.OnShopBackBtn();
        };
    }
}
