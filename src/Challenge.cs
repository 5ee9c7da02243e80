/*
 * Runs the challenge-mode screen as a scene-wide singleton. It shows progress and remaining
 * attempts from PlayerPrefs, instantiates a level prefab by its 1-based number, and returns to the
 * challenge UI after a pass, a fail or a restart. A mask fade is the hand-off point: callers clear
 * MaskFinish, subscribe their own step, then call DoMask, so that step runs while the screen is
 * fully covered.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Challenge : MonoBehaviour
{
    public GameObject RetryPop;
    public GameObject FailPop;
    public GameObject PassPop;
    [HideInInspector]
    public bool gameover;
    [HideInInspector]
    public int curLv = 1;
    [HideInInspector]
    public bool targeting_self;

    public Text retry;
    public Text passText;
    public Text starText;
    public Text star2Text;

    public GameObject[] challenges;
    private int[] starRewards;
    public GameObject challengeUI;
    [HideInInspector]
    public GameObject challengeScene;
    public Transform ballParent;

    public Image mask;

    public delegate void MaskFinishDe();
    public event MaskFinishDe MaskFinish;

    private static Challenge instance;
    /// <summary>
    /// Set in Awake, so it is null until a Challenge has awakened, and the last one to awaken
    /// replaces any earlier one.
    /// </summary>
    public static Challenge Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        InitPassText();
        InitRemainText();
    }

    public void InitUI()
    {
        InitPassText();
        InitRemainText();

    }
    private void InitPassText()
    {
        // maxUnLockLv holds the highest playable level, so the passed count is one less; with the
        // default of 1 the label reads 0/50.
        int pass = PlayerPrefs.GetInt("maxUnLockLv", 1) - 1;
        int maxLv = 50;
        passText.text = pass + "/" + maxLv;
    }

    void InitRemainText()
    {
        // With no saved value the player starts with 3 attempts.
        int n = PlayerPrefs.GetInt("RemainChallenge", 3);
        retry.text = n + "/3";
    }



    public void GenerateChallengeLv(int lv)
    {
        UpdateStarUI();
        // lv is 1-based: lv 1 instantiates challenges[0]. A value of 0 or past the array length
        // throws.
        challengeScene = Instantiate(challenges[lv - 1]);
        challengeUI.SetActive(false);
        gameover = false;
        ClearBall();
    }

    public void PassChallengeLv(int lv, bool doublestar)
    {
        //奖励
        if (doublestar)
        {
            // A double-star pass gives 20 diamonds and reports 20 coins; otherwise each is 10.
            Diamond.Instance.GetDiamond(20);
            TTADManager.Instance.Get_Coins(20, "Challenge");
        }
        else
        {
            Diamond.Instance.GetDiamond(10);
            TTADManager.Instance.Get_Coins(10, "Challenge");
        }
        FlyDiamond.Instance.IAP_Star(ballParent);

        UpdateStarUI();
        // Clearing the event first means no earlier subscriber runs when this fade completes.
        MaskFinish = null;
        DoMask();
        challengeUI.SetActive(true);

        InitUI();
        TTADManager.GetActivity().Call("sendAchievementTaskAction", "4", lv + "");
    }

    public void FailChallengeLv(int lv)
    {
        MaskFinish = null;
        DoMask();
        challengeUI.SetActive(true);

        InitUI();
    }
    public void UpdateStarUI()
    {
        int star = PlayerPrefs.GetInt("star", 0);
        starText.text = star.ToString();
        star2Text.text = star.ToString();
    }
    public void DestroyScene()
    {
        // Unity's null check is false for an unset or destroyed object, so the reset and fade only
        // happen while a level exists.
        if (challengeScene)
        {
            Destroy(challengeScene);
            MaskFinish = null;
            DoMask();
            challengeUI.SetActive(true);

            InitUI();
        }
    }
    public void ClearBall()
    {
        if (ballParent)
        {
            // Destroy is deferred to the end of the frame, so childCount stays constant during the
            // loop and every child is removed.
            for (int i = 0; i < ballParent.childCount; i++)
            {
                Destroy(ballParent.GetChild(i).gameObject);
            }

        }
    }
    public void OnRestarBtn()
    {
        DestroyScene();
        challengeUI.SetActive(true);
        InitUI();
    }
    public void OnHomeBtn()
    {
        PlayerPrefs.SetInt("FromChallenge", 1);
        SceneManager.LoadScene("SampleScene");

    }
    void Update()
    {
        // In debug builds only, pressing D erases all saved prefs, including progress, attempts
        // and stars.
        if (Input.GetKeyDown(KeyCode.D) && Debug.isDebugBuild)
        {
            PlayerPrefs.DeleteAll();
        }
    }

    public void DoMask()
    {
        // Fades in over 0.3s, runs the subscribers at full cover, then fades out over 0.25s, for
        // about 0.55s in total.
        mask.DOFade(1f, 0.3f).OnComplete(() =>
        {
            if (MaskFinish != null)
                MaskFinish();
            mask.DOFade(0f, 0.25f);
        });
    }

    public void DoNullMask()
    {
        MaskFinish = null;
    }

}
