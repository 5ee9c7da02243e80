/*
 * Drives one level button in the challenge list. Shortly after enabling, it compares its level
 * with the unlocked level in PlayerPrefs to show the button as locked, as passed, or as the
 * current playable level. Clicking the current level spends one stored attempt and swaps in the
 * level during Challenge's mask fade. With no attempts left, it opens a retry popup that starts
 * the level after a rewarded ad.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLv : MonoBehaviour
{
    public int lv;
    public GameObject owner;
    public GameObject unlock;
    public Button normalBtn;
    public Button ownerBtn;
    void OnEnable()
    {
        // Init is invoked by name, so renaming the method silently breaks this call.
        Invoke("Init", 0.1f);
    }

    void Init()
    {
        int maxLv = PlayerPrefs.GetInt("maxUnLockLv", 1);
        // With maxLv 5: lv 7 shows the lock, lv 3 shows the owner mark with a disabled button, and
        // only lv 5 gets a clickable button.
        if (maxLv < lv)
        {
            unlock.SetActive(true);
        }
        else
        {
            unlock.SetActive(false);
            owner.SetActive(true);
            normalBtn.interactable = false;
            if (lv == maxLv)
            {
                unlock.SetActive(false);
                owner.SetActive(false);
                // Removing the listener before adding it keeps a single listener even though Init
                // runs again on every enable.
                normalBtn.onClick.RemoveListener(DoMask);
                normalBtn.onClick.AddListener(DoMask);
                normalBtn.interactable = true;
            }
        }
    }
    void DoMask()
    {
        PlayerPrefs.SetInt("ChallengeTwoGuide", 1);
        if (ChallengeGuideManager.Instance)
        {
            ChallengeGuideManager.Instance.guide.SetActive(false);
            ChallengeGuideManager.Instance.levelFinger.SetActive(false);
        }

        // remain is read here and captured by the lambda; the decremented value is saved only once
        // the fade reaches full cover.
        int remain = PlayerPrefs.GetInt("RemainChallenge", 3);
        if (remain > 0)
        {
            Challenge.Instance.DoNullMask();
            // DoNullMask first clears the event, so only this subscription runs on the coming
            // fade.
            Challenge.Instance.MaskFinish += () =>
            {
                Challenge.Instance.DestroyScene();
                Challenge.Instance.GenerateChallengeLv(lv);
                Challenge.Instance.curLv = lv;

                // For example, remain 3 saves 2 and sets the label to 2/3.
                PlayerPrefs.SetInt("RemainChallenge", remain - 1);
                Challenge.Instance.retry.text = remain - 1 + "/3";
            };
            Challenge.Instance.DoMask();
        }
        else
        {
            //广告机会;
            AdRetry();
        }
    }

    void AdRetry()
    {
        // The popup is parented under the object found by the name Canvas.
        GameObject go = Instantiate(Challenge.Instance.RetryPop, GameObject.Find("Canvas").transform);
        go.transform.Find("yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!TTADManager.Instance.couldShow)
            {
                TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
                return;
            }
            TTADManager.Instance.Ad_Show_Event("challenge");
            TTADManager.Instance.Ad_Button_Click("challenge");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            // The level restarts only from the ad's reward callback, and this path leaves
            // RemainChallenge unchanged.
            TTADManager.Instance.RewardFinish += () =>
            {
                TTADManager.Instance.Ad_View("challenge");
                Challenge.Instance.DoNullMask();
                Challenge.Instance.MaskFinish += () =>
                {
                    Challenge.Instance.DestroyScene();
                    Challenge.Instance.GenerateChallengeLv(lv);
                    Challenge.Instance.curLv = lv;

                    // The popup is destroyed only after the new level has been built under cover
                    // of the mask.
                    Destroy(go);
                };
                Challenge.Instance.DoMask();
            };
        });
        go.transform.Find("no").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(go);
        });
    }
}
