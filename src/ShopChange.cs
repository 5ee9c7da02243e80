/*
 * Runs a two-row upgrade shop. Tab buttons switch between the fort and other views, and each row
 * has nine buttons bought in order. Prices are set in Start and shown on the button texts.
 * PlayerPrefs keys downLevel and upLevel hold the next level to buy, starting at 1. A purchase
 * checks gold, spends it, advances the key, refreshes the shop and redraws the owner and lock
 * markers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopChange : MonoBehaviour
{
    public Image fortBtnBG;
    public Image otherBtnBg;
    public GameObject fortView;
    public GameObject otherView;

    public GameObject[] downLocks;
    public GameObject[] upLocks;
    public GameObject[] downOwners;
    public GameObject[] upOwners;
    
    public Button[] downBtns;
    public Button[] upBtns;

    // 下一级价格
    public Text[] downTexts;
    public Text[] upTexts;
    private float[] upPrice;
    private float[] downPrice;

    void OnEnable () {
        // InitButton runs 0.1s later in real time, so it fires even while the time scale is 0.
        StartCoroutine (InitButtonIE ());
    }

    void Start () {
        // 9种价格
        InitDownPrice ();
        InitUpPrice ();

        InitListnenr ();
    }

    public void OnFortBtn () {
        fortView.SetActive (true);
        otherView.SetActive (false);

        // The selected tab gets an orange background (250,190,90) and the other tab turns white.
        fortBtnBG.color = new Color (250 / 255f, 190 / 255f, 90 / 255f);
        otherBtnBg.color = new Color (1f, 1f, 1f);
    }
    public void OnOtherBtn () {
        fortView.SetActive (false);
        otherView.SetActive (true);

        otherBtnBg.color = new Color (250 / 255f, 190 / 255f, 90 / 255f);
        fortBtnBG.color = new Color (1f, 1f, 1f);

    }

    IEnumerator InitButtonIE () {
        yield return new WaitForSecondsRealtime (0.1f);
        InitButton ();
    }
    void InitButton () {
        float gold = float.Parse(PlayerPrefs.GetString("Gold","1000"));
        // 第一行
        int level = PlayerPrefs.GetInt("downLevel",1);
        // 第二行
        int uplevel1 = PlayerPrefs.GetInt("upLevel",1);

        // A level of n marks buttons 0..n-2 as owned and leaves n-1 as the buyable one, with
        // neither marker. Every button after it is locked. For example, downLevel 3 gives two
        // owned, index 2 open and indexes 3..8 locked. Once every level is bought, only the owner
        // markers are set.
        for (int i = 0;i < level - 1;i++) {
            downOwners[i].SetActive(true);
        }
        if (level - 1 < downBtns.Length) { 
            downOwners[level - 1].SetActive(false);
            downLocks[level - 1].SetActive(false);

            for (int i = level;i < downBtns.Length;i++) {
                downLocks[i].SetActive(true); // 剩下的未解锁
            }
        }

        for (int i = 0;i < uplevel1 - 1;i++) {
            upOwners[i].SetActive(true);
        }
        if (uplevel1 - 1 < upBtns.Length) { 
            upOwners[uplevel1 - 1].SetActive(false);
            upLocks[uplevel1 - 1].SetActive(false);

            for (int i = uplevel1;i < upBtns.Length;i++) {
                upLocks[i].SetActive(true); // 剩下的未解锁
            }
        }
    }
    void InitListnenr () {
        for (int i = 0;i < downBtns.Length;i++) {
            // Copying i into a local gives each closure its own index. Button i passes level i +
            // 1, which reads price index i.
            int down = i;
            downBtns[i].onClick.AddListener(delegate {
                OnDownClick(down + 1);
            });
        }

        for (int i = 0;i < upBtns.Length;i++) {
            int up = i;
            upBtns[i].onClick.AddListener(delegate {
                OnUpClick(up + 1);
            });
        }
    }

    void OnUpClick (int uplevel) {
        float gold = float.Parse(PlayerPrefs.GetString("Gold","1000"));
        // Gold is stored as a string preference with a default of 1000 and parsed here. Buying
        // upper level 2 costs upPrice[1] = 14512000 and stores upLevel 3.
        if (gold < upPrice[uplevel - 1]) {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "没有足够的资金" : "Not enough money", 3f);
            return;
        }
        
        // 金钱减少
        Gold.Instance.UseGold(upPrice[uplevel - 1]);
        
        PlayerPrefs.SetInt("upLevel",uplevel + 1);
        ShopManager.Instance.UpdateShop();
        InitButton ();
        // The logged item name carries the bought level, e.g. strength_lv_2.
        TTADManager.Instance.Get_Virtual_Items("strength_lv_"+uplevel);
    }

    void OnDownClick (int downLevel) {
        float gold = float.Parse(PlayerPrefs.GetString("Gold","1000"));
        if (gold < downPrice[downLevel - 1]) {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "没有足够的资金" : "Not enough money", 3f);
            return;
        }

        // 金钱减少
        Gold.Instance.UseGold(downPrice[downLevel - 1]);
        PlayerPrefs.SetInt("downLevel",downLevel + 1);
        ShopManager.Instance.UpdateShop();
        InitButton ();
        TTADManager.Instance.Get_Virtual_Items("discount_lv_"+downLevel);
    }

    void InitDownPrice () {
        // 提高价格折扣
        downPrice = new float[9] {
            46000f,
            14512000f,
            5974431000f,
            1710428900000f,
            489681269000000f,
            140191622000000000f,
            40135665600000000000f,
            11490496400000000000000f,
            3289632747000000000000000f
        };

        for (int i = 0; i < downPrice.Length; i++) {
            // Each price is formatted by Conversion.StringUnit, so downTexts needs at least nine
            // entries.
            downTexts[i].text = Conversion.StringUnit(downPrice[i]);
        }

    }

    void InitUpPrice () {
        // 提高价值
        upPrice = new float[9] {
            46000f,
            14512000f,
            5974431000f,
            1710428900000f,
            489681269000000f,
            140191622000000000f,
            40135665600000000000f,
            11490496400000000000000f,
            3289632747000000000000000f
        };

        for (int i = 0; i < upPrice.Length; i++) {
            upTexts[i].text = Conversion.StringUnit(upPrice[i]);
        }
    }

}
