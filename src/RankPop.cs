/*
 * Shows the league promotion reward popup. On enable it pauses game time, fills in the rank name,
 * the emblems of the league just left and the one just reached, and the reward, then plays a
 * staggered scale-in. Even leagues reward a shop discount and odd leagues an attack bonus, both
 * kept as running percentages in PlayerPrefs. Claiming directly or through a rewarded ad adds that
 * bonus, grants diamonds, resumes time and destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RankPop : MonoBehaviour
{
    public Text rankName;
    public Transform curRankParent;
    public Transform nextRankParent;

    public GameObject atkAward;
    public GameObject saleAward;
    public Text awardText;
    public Text starText;
    public Button adBtn;

    public Transform toTrans;
    public Transform awardTrans;
    public Transform claimTrans;
    public Transform adTrans;

    public Transform generateStarPos;
    public GameObject LevelPassPs;
    public GameObject LevelUpPs;

    void OnEnable () {
        // Game time stays frozen while the popup is open. Every tween in Show uses unscaled time,
        // and both reward paths set the time scale back to 1.
        Time.timeScale = 0f;

        Init();
        Show();
    }

    void Init () {
        // 段位数
        int leagueNum = PlayerPrefs.GetInt("league", 0);

        //  段位名称
        League league = League.Instance;
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified) {
            // On a Chinese system language, the league prefab's name is the key into the Chinese
            // name table. Other languages show the prefab name unchanged.
            rankName.text = league.fortChineseName[league.leagues[leagueNum].name];
        } else {
            rankName.text = league.leagues[leagueNum].name;
        }
        
        //  奖励
        //  攻奖 1 2 3 4 5 6 7 8

        Instantiate (league.leagues[leagueNum - 1], curRankParent);
        Instantiate (league.leagues[leagueNum], nextRankParent);

        // leagueNum / 2 is integer division done before the float multiply. League 4 gives 2 * 0.5
        // = +1% and league 6 gives +1.5%. For odd leagues, league 3 gives (1 + 1) * 1 = +2% and
        // league 5 gives +3%.
        if (leagueNum % 2 == 0) {
            // 折扣奖
            saleAward.SetActive (true);
            atkAward.SetActive (false);
            
            awardText.text = "+" + leagueNum / 2 * 0.5f + "%";
        }
        else {
            // 攻击奖
            saleAward.SetActive (false);
            atkAward.SetActive (true);

            awardText.text = "+" + (leagueNum / 2 + 1) * 1f + "%";
        }

        //  领取之星数
        starText.text = "+" + leagueNum;

        CheckBtn ();
    }

    void Show () {
        StartCoroutine(PlayParticl());

        // From() makes each element grow from scale 0 to its current scale over 0.2s. The delays
        // step by 0.1s from the name to the ad button, so the last one finishes 0.8s after enable.
        rankName.transform.DOScale (0f, 0.2f).SetEase (Ease.OutQuad).SetUpdate(true).From ();
        curRankParent.DOScale (0f, 0.2f).SetEase (Ease.OutQuad).SetUpdate(true).From ().SetDelay (0.1f);
        toTrans.DOScale (0f, 0.2f).SetEase (Ease.OutQuad).SetUpdate(true).From ().SetDelay (0.2f);
        nextRankParent.DOScale (0f, 0.2f).SetEase (Ease.OutQuad).SetUpdate(true).From ().SetDelay (0.3f);
        awardTrans.DOScale (0f, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true).From ().SetDelay (0.4f);
        claimTrans.DOScale (0f, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true).From ().SetDelay (0.5f);
        adTrans.DOScale (0f, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true).From ().SetDelay (0.6f);

    }

    /// <summary>
    /// Uses the same formula as Init, so the bonus shown is the bonus added. The diamond grant
    /// equals the league number shown in starText.
    /// </summary>
    public void OnClaimBtn () {
        // 获得奖励
        int leagueNum = PlayerPrefs.GetInt("league", 0);
        
        //  攻奖 1 2 3 4 5 6 7 8
        float atk = PlayerPrefs.GetFloat("rankAddition_ATK", 0f);
        float sale = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0f);

        if (leagueNum % 2 == 0) {
            // 折扣
            sale += leagueNum / 2 * 0.5f;
            PlayerPrefs.SetFloat("rankAddition_DISCOUNT", sale);
        }
        else {
            // 攻击
            atk += (leagueNum / 2 + 1) * 1f;
            PlayerPrefs.SetFloat("rankAddition_ATK", atk);
        }

        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(leagueNum);

        TTADManager.Instance.Get_Coins(leagueNum,"UnlockLeague");

        Time.timeScale = 1f;

        Destroy (gameObject);
    }

    /// <summary>
    /// Returns with a localized tip if no ad is ready. Otherwise it logs the ad events, shows the
    /// ad and registers a completion handler. That handler adds the same percentage bonus but
    /// grants twice the diamonds, so league 3 gives 6.
    /// </summary>
    public void OnAdBtn () {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
            return;
        }
        TTADManager.Instance.Ad_Show_Event("UnlockLeague");
        TTADManager.Instance.Ad_Button_Click("UnlockLeague");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += delegate
        {
            TTADManager.Instance.Ad_View("UnlockLeague");
            // 获得奖励
            int leagueNum = PlayerPrefs.GetInt("league", 0);

            //  攻奖 1 2 3 4 5 6 7 8
            float atk = PlayerPrefs.GetFloat("rankAddition_ATK", 0f);
            float sale = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0f);

            if (leagueNum % 2 == 0)
            {
                // 折扣
                sale += leagueNum / 2 * 0.5f;
                PlayerPrefs.SetFloat("rankAddition_DISCOUNT", sale);
            }
            else
            {
                // 攻击
                atk += (leagueNum / 2 + 1) * 1f;
                PlayerPrefs.SetFloat("rankAddition_ATK", atk);
            }

            FlyDiamond.Instance.IAP_Star(generateStarPos);
            Diamond.Instance.GetDiamond(leagueNum * 2);

            TTADManager.Instance.Get_Coins(leagueNum*2,"UnlockLeague_Double");

            Time.timeScale = 1f;

            Destroy(gameObject);
        };
    }

    void CheckBtn () {
    }

    /// <summary>
    /// Turns on the level-pass particle object, then ends after one frame.
    /// </summary>
    IEnumerator PlayParticl () {
        LevelPassPs.SetActive (true);
        yield return null;
    }

}
