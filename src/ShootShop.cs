/*
 * The shop window, the main buy button and the speed-up state. speed multiplies the forts' fire
 * interval: 1, or 0.5 while sped up; Timer ends the speed-up. The main buy button is a
 * FortPurchase on the main screen (child button/price) set to the highest gold level the player
 * can afford. While BuyGuide is below 2 it holds the number of forts on the parking slots
 * (at most 2); at 2 the tutorial moves on to merging.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootShop : MonoBehaviour
{
    public GameObject shop;        // the shop window
    public FortPurchase buyBtn;    // main buy button

    [HideInInspector]
    public bool speedUp;
    [HideInInspector]
    public float speed = 1f;

    private static ShootShop instance;
    public static ShootShop Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Speed-up time left from before (the Timer outlives scenes).
        if (Timer.Instance && Timer.Instance.moneyTimeInt > 0)
        {
            speedUp = true;
            speed = 0.5f;
        }
    }

    public void OnShopBtn()
    {
        shop.SetActive(true);
        ShopManager.Instance.CheckBtn();
        Time.timeScale = 0;
    }

    public void OnShopBackBtn()
    {
        shop.SetActive(false);
        Time.timeScale = 1;
    }

    public void UpdateBuyBtn()
    {
        float[] price = ShopManager.Instance.fortCurPrice;
        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        int level = 1;
        for (int l = Mathf.Max(1, PlayerPrefs.GetInt("maxFortLv", 1) - 4); l >= 1; l--)
        {
            if (!Conversion.FloatCompare(price[l - 1], gold))
            {
                level = l;
                break;
            }
        }
        buyBtn.FortLevel = level;
        buyBtn.transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(price[level - 1]);

        if (PlayerPrefs.GetInt("BuyGuide", 0) < 2)
        {
            int count = 0;
            for (int i = 0; i < 10; i++)
            {
                if (Plantform.Instance.plantforms_go[i] != null) count++;
            }
            count = Mathf.Min(count, 2);
            PlayerPrefs.SetInt("BuyGuide", count);
            if (count == 2)
            {
                Progress.Instance.guide.SetActive(true);
                GuideManager.Instance.MergeGuide();
            }
        }
    }

    public void StartSpeedUp()
    {
        speedUp = true;
        speed = 0.5f;
        PlayerPrefs.SetInt("SpeedGuide", 1);
        if (GuideManager.Instance && GuideManager.Instance.beatFinger.activeSelf)
        {
            GuideManager.Instance.beatFinger.SetActive(false);
            Progress.Instance.guide.SetActive(false);
        }
    }

    // After a new top fort (FreeBuy 1): pick the free offer once, then refresh the rows.
    public void startAdCheck()
    {
        if (PlayerPrefs.GetInt("FreeBuy", 0) == 1 && PlayerPrefs.GetInt("FreeBuyRandom", 0) == 0)
        {
            int goldLv = Mathf.Max(1, PlayerPrefs.GetInt("maxFortLv", 1) - 4);
            PlayerPrefs.SetInt("FreeBuyRandom", 1);
            PlayerPrefs.SetInt("FreeBuyRandomIndex", Random.Range(0, goldLv));
        }
        ShopManager.Instance.CheckBtn();
    }
}
