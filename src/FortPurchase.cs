/*
 * Handles the shop buttons that buy a fort of level FortLevel with gold, with stars, or for free
 * after a rewarded ad. A gold purchase either rejects for lack of gold, diverts to the FortLevelUp
 * popup, or buys at once. The popup's AdFinish and AdBack callbacks then finish that purchase.
 * Each gold purchase bumps a per-level "buyTimes" count and recomputes the next price from it. Two
 * PlayerPrefs counters track direct purchases in level bands relative to "maxFortLv", and each
 * opens the popup once it reaches 10. When the platform is full, every button shows a tip and may
 * start the auto-merge guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class FortPurchase : MonoBehaviour
{
    /// <summary>
    /// 1-based; every array here is indexed with FortLevel - 1.
    /// </summary>
    [HideInInspector]
    public int FortLevel;
    //购买地堡Btn
    public void OnPurchaseBtn()
    {
        if (!Plantform.Instance.CheckFullFort())
        {
            int fortLevelUp = PlayerPrefs.GetInt("FortLevelUp", 0);
            int fortLevelUpClear = PlayerPrefs.GetInt("FortLevelUpClear", 0);
            int _maxFortLv = PlayerPrefs.GetInt("maxFortLv", 1);
            // Gold is stored as a string, defaulting to 1000.
            float _g = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
            //检查钱是否充足
            if (Conversion.FloatCompare(ShopManager.Instance.fortCurPrice[FortLevel - 1], _g))
            {
                TipPop.GenerateTip(PushManager.ReadLanguage() ? "金额不足, 购买失败" : "Insufficient amount, purchase failed", 3);
                ShopManager.Instance.CheckBtn();
            }
            else if (fortLevelUp >= 10 && TTADManager.Instance.couldShow &&
                FortLevel < _maxFortLv - 5 && FortLevel > _maxFortLv - 10 && FortLevel > 0)
            {
                FortLevelUp.Instance.OpenPop(FortLevel, 2);
                // AdFinish passes a level offset to GenerateFort; AdBack buys the plain fort
                // through GenerateFortNormal.
                FortLevelUp.Instance.AdFinish += GenerateFort;
                FortLevelUp.Instance.AdBack += GenerateFortNormal;
                PlayerPrefs.SetInt("FortLevelUp", 0);
            }
            else if (fortLevelUpClear >= 10 && TTADManager.Instance.couldShow &&
                FortLevel < _maxFortLv - 3 && FortLevel >= _maxFortLv - 5)
            {
                FortLevelUp.Instance.OpenPop(FortLevel, 1);
                FortLevelUp.Instance.AdFinish += GenerateFort;
                FortLevelUp.Instance.AdBack += GenerateFortNormal;
                PlayerPrefs.SetInt("FortLevelUpClear", 0);
            }
            else
            {
                FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
                // _count is the number of purchases before this one, so the price below uses
                // _count + 1, the new total.
                int _count = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
                PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), _count + 1);
                Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
                float _p;
                // "downLevel" is 1-based and picks a multiplier from downAddition.
                float _d = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
                // Level 1 grows by 1.07 per purchase and higher levels by 1.175. For example, an
                // initial price of 100 with _count 2 gives 100 × 1.07³ ≈ 122.5, times _d.
                if (FortLevel == 1)
                    _p = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, _count + 1) * _d;
                else
                    _p = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, _count + 1) * _d;
                ShopManager.Instance.fortCurPrice[FortLevel - 1] = _p;
                // Expects a child named "button" holding a child named "price".
                transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(_p);
                ShopManager.Instance.CheckBtn();
                Plantform.Instance.SaveFort();
                // Band counters advance only on direct purchases, so the popup appears after 10 of
                // them in a band.
                if (FortLevel < _maxFortLv - 5 && FortLevel > _maxFortLv - 10 && FortLevel > 0)
                    PlayerPrefs.SetInt("FortLevelUp", fortLevelUp + 1);
                if (FortLevel < _maxFortLv - 3 && FortLevel >= _maxFortLv - 5)
                    PlayerPrefs.SetInt("FortLevelUpClear", fortLevelUpClear + 1);
            }
        }
        else
        {
            TipPop.Instance.ShowFull();
            // Until "AutoMergeGuide" is 1, a full platform closes the shop and shows the merge
            // guide.
            if (PlayerPrefs.GetInt("AutoMergeGuide", 0) != 1)
            {
                ShootShop.Instance.OnShopBackBtn();
                Progress.Instance.guide.SetActive(true);
                GuideManager.Instance.AutoMergeGuide();
            }
        }
    }

    /// <summary>
    /// Spawns the fort nextLevel levels above FortLevel, but charges the price of FortLevel and
    /// advances its count and price. Band counters are left unchanged.
    /// </summary>
    private void GenerateFort(int nextLevel)
    {
        FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel + nextLevel - 1].gameObject);
        int _count = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
        PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), _count + 1);
        Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
        float _p;
        float _d = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (FortLevel == 1)
            _p = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, _count + 1) * _d;
        else
            _p = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, _count + 1) * _d;
        ShopManager.Instance.fortCurPrice[FortLevel - 1] = _p;
        transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(_p);
        ShopManager.Instance.CheckBtn();
        Plantform.Instance.SaveFort();
    }

    /// <summary>
    /// Same purchase as the direct branch of OnPurchaseBtn, without the band counters.
    /// </summary>
    private void GenerateFortNormal()
    {
        FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
        int _count = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
        PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), _count + 1);
        Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);
        float _p;
        float _d = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (FortLevel == 1)
            _p = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f, _count + 1) * _d;
        else
            _p = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f, _count + 1) * _d;
        ShopManager.Instance.fortCurPrice[FortLevel - 1] = _p;
        transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(_p);
        ShopManager.Instance.CheckBtn();
        Plantform.Instance.SaveFort();
    }
    //星星购买Btn
    public void OnStarBtn()
    {
        if (!Plantform.Instance.CheckFullFort())
        {
            // Star purchases spend fortStarPrice and report it through Consume_Star. They leave
            // buyTimes and the gold price unchanged.
            FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
            Diamond.Instance.UseDiamond(ShopManager.Instance.fortStarPrice[FortLevel - 1]);
            TTADManager.Instance.Consume_Star("FortShop", ShopManager.Instance.fortStarPrice[FortLevel - 1]);
            ShopManager.Instance.CheckBtn();
            Plantform.Instance.SaveFort();
        }
        else
        {
            TipPop.Instance.ShowFull();
            if (PlayerPrefs.GetInt("AutoMergeGuide", 0) != 1)
            {
                ShootShop.Instance.OnShopBackBtn();
                Progress.Instance.guide.SetActive(true);
                GuideManager.Instance.AutoMergeGuide();
            }
        }
    }
    //免费购买Btn
    public void OnFreeBtn()
    {
        if (!Plantform.Instance.CheckFullFort())
        {
            // Without a ready ad, only a tip is shown and nothing is spent.
            if (!TTADManager.Instance.couldShow)
            {
                TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
                return;
            }
            TTADManager.Instance.Ad_Show_Event("Shop_Free_Fort");
            TTADManager.Instance.Ad_Button_Click("Shop_Free_Fort");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            // The fort is granted only when the reward finishes; the handler also closes the shop
            // and resets the free-buy keys before restarting the free-buy timer.
            TTADManager.Instance.RewardFinish += delegate
            {
                TTADManager.Instance.Ad_View("Shop_Free_Fort");
                FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[FortLevel - 1].gameObject);
                ShopManager.Instance.CheckBtn();
                Plantform.Instance.SaveFort();
                ShootShop.Instance.OnShopBackBtn();
                PlayerPrefs.SetInt("FreeBuy", 0);
                PlayerPrefs.SetInt("FreeBuyRandom", 0);
                PlayerPrefs.SetInt("FreeBuyRandomIndex", 0);
                ShopManager.Instance.FreeBuyTime();
            };
        }
        else
        {
            TipPop.Instance.ShowFull();
            if (PlayerPrefs.GetInt("AutoMergeGuide", 0) != 1)
            {
                ShootShop.Instance.OnShopBackBtn();
                Progress.Instance.guide.SetActive(true);
                GuideManager.Instance.AutoMergeGuide();
            }
        }
    }
}
