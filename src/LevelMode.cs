/*
 * Controls entry to the Challenge scene and whether the challenge hint is shown. CheckChallenge
 * does nothing until the DeagGuide flag is set, then shows tip while RemainChallenge is above
 * zero. OnPlayBtn saves timer state before loading the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelMode : MonoBehaviour
{
    public GameObject tip;//level模式挑战提示
    private static LevelMode instance;
    public static LevelMode Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        CheckChallenge(); // 模式有挑战就会出现
    }

    public void OnPlayBtn()
    {
        if (GuideManager.Instance)
        {
            Progress.Instance.guide.SetActive(false);
            GuideManager.Instance.challengeFinger.SetActive(false);
        }

        PlayerPrefs.SetInt("moneyTimeInt", Timer.Instance.moneyTimeInt);//保存离线金币剩余时间
        // The current time is stored as the string form of DateTime.ToBinary.
        PlayerPrefs.SetString("offlineTime", System.DateTime.Now.ToBinary().ToString()); // 炮塔临时剩余时间
        PlayerPrefs.SetInt("AutoMergeTime", AutoMergePop.Instance.remainTime);

        SceneManager.LoadScene("Challenge");
        // timeScale is reset to 1 so the loaded scene does not inherit a paused or scaled clock.
        Time.timeScale = 1;
    }

    private void CheckChallenge()
    {
        if(PlayerPrefs.GetInt("DeagGuide", 0) == 0)
        {
            return;
        }

        if (PlayerPrefs.GetInt("RemainChallenge", 3) > 0)
        {
            tip.SetActive(true);
        }
        else
        {
            tip.SetActive(false);
        }
    }

    public void CheckChallengeAfter()
    {
        // Invoke finds the method by name, so this string must match CheckChallenge; the check
        // runs 20 seconds later.
        Invoke("CheckChallenge", 20);
    }
}
