/*
 * Runs a tiered gift of premium currency for watching ads. Progress lives in two PlayerPrefs keys:
 * giftLevel (1 to 3 while active, 4 when finished) and adViewNumber (ads watched in the current
 * tier), and Start loads both into the labels. Each finished ad goes through OnBtn, which grants
 * the tier's amount and then either shows the progress or, once the tier's quota is met, resets
 * the count and moves to the next tier. Tiers pay 5, 7 and 10 per ad and need 2, 3 and 5 ads;
 * after the last tier the button is disabled and the label reads as received.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarGift : MonoBehaviour
{
    public Text rewardText;
    public Text persent;
    public Image adImage;
    public Button adBtn;
    public Transform generatePos;
    /// <summary>
    /// Cached copy of the persisted giftLevel, loaded in InitUI and updated by OnBtn.
    /// </summary>
    private int giftLevel = 1;

    private void Start()
    {
        InitUI();
    }

    private void OnEnable()
    {
        CheckButton();
    }

    public void OnAdBtn()
    {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3);
            return;
        }

        TTADManager.Instance.Ad_Show_Event("StarGift");
        TTADManager.Instance.Ad_Button_Click("StarGift");

        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // OnBtn runs only from the reward-finished callback, never at the moment the button is
        // clicked.
        TTADManager.Instance.RewardFinish += () => {
            TTADManager.Instance.Ad_View("StarGift");
            OnBtn();
        };
    }

    /// <summary>
    /// OnBtn itself does no ad check; it grants whatever the current tier pays.
    /// </summary>
    public void OnBtn()
    {
        // adViewNumber + 1 is the new count. In tier 1 with a stored count of 1, it grants 5, the
        // new count 2 meets the quota, the count resets to 0, and the labels become "0/3" and
        // "+7".
        int adViewNumber = PlayerPrefs.GetInt("adViewNumber", 0);
        PlayerPrefs.SetInt("adViewNumber", adViewNumber + 1);

        if (giftLevel == 1)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(5);
            TTADManager.Instance.Get_Coins(5, "StarGift");
            if (adViewNumber + 1 >= 2)
            {
                PlayerPrefs.SetInt("adViewNumber", 0);
                giftLevel = 2;
                PlayerPrefs.SetInt("giftLevel", 2);
                // After promotion the labels show the next tier's empty progress and per-ad
                // amount.
                persent.text = "0/3";
                rewardText.text = "+7";
            }
            else
            {
                persent.text = (adViewNumber + 1).ToString() + "/2";
            }
        }
        else if (giftLevel == 2)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(7);
            TTADManager.Instance.Get_Coins(7, "StarGift");
            if (adViewNumber + 1 >= 3)
            {
                PlayerPrefs.SetInt("adViewNumber", 0);
                giftLevel = 3;
                PlayerPrefs.SetInt("giftLevel", 3);
                persent.text = "0/5";
                rewardText.text = "+10";
            }
            else
            {
                persent.text = (adViewNumber + 1).ToString() + "/3";
            }
        }
        else if (giftLevel == 3)
        {
            FlyDiamond.Instance.IAP_Star(generatePos);
            Diamond.Instance.GetDiamond(10);
            TTADManager.Instance.Get_Coins(10, "StarGift");
            // In tier 3 the fifth ad finishes the gift: the level becomes 4, which has no branch
            // here, so later calls grant nothing.
            if (adViewNumber + 1 >= 5)
            {
                PlayerPrefs.SetInt("adViewNumber", 0);
                giftLevel = 4;
                PlayerPrefs.SetInt("giftLevel", 4);
                adBtn.interactable = false;
                // The language is taken from the device's system language here, while the ad tip
                // uses PushManager.ReadLanguage.
                if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    persent.text = "已领取";
                }
                else
                {
                    persent.text = "RECEIVED";
                }
            }
            else
            {
                persent.text = (adViewNumber + 1).ToString() + "/5";
            }
        }
    }

    private void InitUI()
    {
        int adViewNumber = PlayerPrefs.GetInt("adViewNumber", 0);
        // New players start in tier 1 with a count of 0.
        giftLevel = PlayerPrefs.GetInt("giftLevel", 1);

        if (giftLevel == 1)
        {
            rewardText.text = "+5";
            persent.text = adViewNumber + "/2";
        }
        else if (giftLevel == 2)
        {
            rewardText.text = "+7";
            persent.text = adViewNumber + "/3";
        }
        else if (giftLevel == 3)
        {
            rewardText.text = "+10";
            persent.text = adViewNumber + "/5";
        }
        else
        {
            rewardText.text = "+10";
            adBtn.interactable = false;
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                persent.text = "已领取";
            }
            else
            {
                persent.text = "RECEIVED";
            }
        }
    }

    private void CheckButton()
    {
    }
}
