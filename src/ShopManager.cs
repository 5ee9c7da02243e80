/*
 * Fort prices and the fort shop. Its arrays are sized to Plantform.forts and filled in Awake
 * (Plantform wakes first, League after). The shop list gets one row per fort level from rowPrefab:
 * a FortPurchase with children button/price (gold), star/price (stars), free (ad) and lock.
 * CheckBtn refreshes the rows: gold up to level max(1, maxFortLv - 4), stars for the next two,
 * the rest locked; then the main buy button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject rowPrefab;
    public Transform content; // the shop list

    [HideInInspector]
    public float[] fortInitPrice;
    [HideInInspector]
    public float[] fortCurPrice;
    [HideInInspector]
    public int[] fortStarPrice;
    [HideInInspector]
    public int[] boxLv;          // package fort level for each maxFortLv
    [HideInInspector]
    public Sprite[] fortSprite;
    [HideInInspector]
    public string[] fortName;
    [HideInInspector]
    public float[] fortAtk;
    [HideInInspector]
    public float[] fortRate;     // shots per second
    [HideInInspector]
    public float[] downAddition; // price factor per discount level
    [HideInInspector]
    public float[] upAddition;   // attack factor per strength level

    private FortPurchase[] rows;

    private static ShopManager instance;
    public static ShopManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
        downAddition = new float[] { 1f, 0.95f, 0.85f, 0.75f, 0.65f, 0.5f, 0.45f, 0.4f, 0.35f, 0.3f };
        upAddition = new float[] { 1f, 1.05f, 1.1f, 1.2f, 1.4f, 1.7f, 2.1f, 2.6f, 3.25f, 6f };

        Transform[] forts = Plantform.Instance.forts;
        int size = forts.Length;
        fortInitPrice = new float[size];
        fortCurPrice = new float[size];
        fortStarPrice = new int[size];
        boxLv = new int[size];
        fortSprite = new Sprite[size];
        fortName = new string[size];
        fortAtk = new float[size];
        fortRate = new float[size];
        rows = new FortPurchase[size];

        for (int i = 0; i < size; i++)
        {
            fortInitPrice[i] = 100f * Mathf.Pow(3.2f, i);
            fortStarPrice[i] = 5 + 2 * i;
            boxLv[i] = Mathf.Max(1, i + 1 - 3);
            fortSprite[i] = forts[i].GetComponent<SpriteRenderer>().sprite;
            fortName[i] = forts[i].name;
            ShootBall ball = forts[i].Find("RealTank").GetComponent<ShootBall>();
            fortAtk[i] = ball.shootAtack;
            fortRate[i] = 1f / ball.shootRate;

            GameObject row = Instantiate(rowPrefab, content);
            row.name = "row" + (i + 1);
            rows[i] = row.GetComponent<FortPurchase>();
            rows[i].FortLevel = i + 1;
            row.transform.Find("fort").GetComponent<Image>().sprite = fortSprite[i];
        }
        UpdatePrice();
    }

    void Start()
    {
        CheckBtn();
    }

    // Current gold price of every level, as FortPurchase computes it after a buy.
    void UpdatePrice()
    {
        float d = downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        for (int i = 0; i < fortCurPrice.Length; i++)
        {
            int bought = PlayerPrefs.GetInt("buyTimes" + i, 0);
            float rise = i == 0 ? 1.07f : 1.175f;
            fortCurPrice[i] = fortInitPrice[i] * Mathf.Pow(rise, bought) * d;
        }
    }

    public void CheckBtn()
    {
        int goldLv = Mathf.Max(1, PlayerPrefs.GetInt("maxFortLv", 1) - 4);
        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        int star = PlayerPrefs.GetInt("star", 0);
        bool free = PlayerPrefs.GetInt("FreeBuy", 0) == 1;
        int freeIndex = PlayerPrefs.GetInt("FreeBuyRandomIndex", 0);

        for (int i = 0; i < rows.Length; i++)
        {
            Transform row = rows[i].transform;
            bool byGold = i + 1 <= goldLv;
            bool byStar = !byGold && i + 1 <= goldLv + 2;

            Transform goldBtn = row.Find("button");
            goldBtn.gameObject.SetActive(byGold);
            goldBtn.GetComponent<Button>().interactable = !Conversion.FloatCompare(fortCurPrice[i], gold);
            goldBtn.Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(fortCurPrice[i]);

            Transform starBtn = row.Find("star");
            starBtn.gameObject.SetActive(byStar);
            starBtn.GetComponent<Button>().interactable = star >= fortStarPrice[i];
            starBtn.Find("price").GetComponent<Text>().text = fortStarPrice[i].ToString();

            row.Find("free").gameObject.SetActive(byGold && free && i == freeIndex);
            row.Find("lock").gameObject.SetActive(!byGold && !byStar);
        }
        ShootShop.Instance.UpdateBuyBtn();
    }

    // After a discount or strength level is bought.
    public void UpdateShop()
    {
        UpdatePrice();
        CheckBtn();
    }

    // Star price of the boosts; rises with the league.
    public int GetStarPrice()
    {
        return 10 + PlayerPrefs.GetInt("league", 0);
    }

    // The free offer returns a few minutes after a free fort.
    public void FreeBuyTime()
    {
        StopCoroutine("FreeBuyWait");
        StartCoroutine("FreeBuyWait");
    }

    IEnumerator FreeBuyWait()
    {
        yield return new WaitForSecondsRealtime(180f);
        PlayerPrefs.SetInt("FreeBuy", 1);
        ShootShop.Instance.startAdCheck();
    }
}
