/*
 * Shows the popup for a newly merged top fort level. On enable it fills the images, name and stat
 * sliders from ShopManager for the saved maxFortLv, pauses the game, and plays staggered unscaled
 * tweens and effects. Both the back button and the rewarded ad restore timeScale, refresh the
 * shop's buy button and destroy the popup, and OnDisable then removes the merge sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MergePop : MonoBehaviour 
{
    public GameObject FortImage;  //更新后炮台图像
    public Image LeftImage;  //旧炮台图像
    public Image RightImage;  //旧炮台图像
    public GameObject LevelUpPs;  //升级特效
    public GameObject LevelPassPs;	//通关特效

    public Transform mergeName;
    public Transform rate;
    public Transform atk;
    public Transform close;

    public GameObject backBtn;

    public Text starNumber;
    /// <summary>
    /// Realtime seconds MergeFinish waits before the new fort grows in.
    /// </summary>
    private float time = 1.3f;

    public Button adBtn;

    public Transform generateStarPos;

    private GameObject audioGO;

    private void OnEnable()
    {
        Init();
        StartCoroutine(MergeFinish());
        Show();
        audioGO = AudioManager.Instance.PlayAudio("mergeFortMaxAudio");
    }

    private void OnDisable()
    {
        if(audioGO!=null)
        {
            Destroy(audioGO);
        }
    }

    private IEnumerator MergeFinish()
    {
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(time);
        FortImage.transform.DOScale(140, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
        LevelPassPs.SetActive(true);
        yield return new WaitForSecondsRealtime(0.2f);
        LevelUpPs.SetActive(true);
    }

    private void Init()
    {
        int btnNumber = PlayerPrefs.GetInt("maxFortLv", 1);
        // Needs a maxFortLv of at least 2: with 5, both old images use fortSprite[3] and the new
        // fort uses fortSprite[4].
        LeftImage.sprite = ShopManager.Instance.fortSprite[btnNumber - 2];
        RightImage.sprite = LeftImage.sprite;
        FortImage.GetComponent<SpriteRenderer>().sprite = ShopManager.Instance.fortSprite[btnNumber - 1];

        mergeName.GetComponent<Text>().text = ShopManager.Instance.fortName[btnNumber - 1];
        float[] temRate = ShopManager.Instance.fortRate;
        float[] temAtk = ShopManager.Instance.fortAtk;
        // Each slider's maximum is the last entry of its array, so the bar shows this level
        // against the highest one.
        rate.GetComponent<Slider>().maxValue = temRate[temRate.Length - 1];
        rate.GetComponent<Slider>().value = temRate[btnNumber - 1];
        atk.GetComponent<Slider>().maxValue = temAtk[temAtk.Length - 1];
        atk.GetComponent<Slider>().value = temAtk[btnNumber - 1];

        // Displays the same count that OnAdBtn pays out as diamonds.
        starNumber.text = "x" + btnNumber;
        CheckButton();
    }

    private void Show()
    {
        
        // Delays of 1.6 to 2.2 s in 0.2 s steps reveal the parts one after another;
        // SetUpdate(true) lets them run while timeScale is 0.
        mergeName.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(1.6f);
        rate.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(1.8f);
        atk.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(2f);
        close.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(2.2f).OnComplete(()=> {
            backBtn.SetActive(true);
            // This handler is attached only when the close tween completes, about 2.5 s after
            // enabling.
            backBtn.GetComponent<Button>().onClick.AddListener(() => {
                Time.timeScale = 1;
                ShootShop.Instance.UpdateBuyBtn();
                Destroy(gameObject);
            });
        }); 
    }

    public void OnAdBtn()
    {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
            return;
        }

        TTADManager.Instance.Ad_Show_Event("UnlockFort_Star");
        TTADManager.Instance.Ad_Button_Click("UnlockFort_Star");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The reward handler grants diamonds equal to maxFortLv, for example 5 at level 5, then
        // closes the popup the same way the back button does.
        TTADManager.Instance.RewardFinish += () =>
        {
            TTADManager.Instance.Ad_View("UnlockFort_Star");
            int num = PlayerPrefs.GetInt("maxFortLv", 1);
            FlyDiamond.Instance.IAP_Star(generateStarPos);
            Diamond.Instance.GetDiamond(num);

            TTADManager.Instance.Get_Coins(num, "UnlockFort");

            Time.timeScale = 1;
            ShootShop.Instance.UpdateBuyBtn();
            Destroy(gameObject);
        };
    }

    private void CheckButton()
    {
    }

}
