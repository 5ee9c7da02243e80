/*
 * Shows the level-select tutorial in a challenge scene. It turns on the guide overlay, points
 * Guide at levelGuide, scales levelGuide to full size over 0.7 s and starts the finger's motion.
 * Start shows it only when ChallengeGuide is 2 and ChallengeTwoGuide is 0.
 */
using DG.Tweening;
using UnityEngine;

public class ChallengeGuideManager : MonoBehaviour {

    public RectTransform levelGuide;
    public GameObject levelFinger;

    public GameObject guide;
    private static ChallengeGuideManager instance;
    public static ChallengeGuideManager Instance {
        get {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
    }
    public void LevelGuide() {
        guide.SetActive(true);
        Guide.Instance._target = levelGuide;
        levelGuide.DOScale(new Vector3(1f, 1f, 1f), 0.7f);
        levelFinger.SetActive(true);
        levelFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }
    // Use this for initialization
    void Start () {
        if (PlayerPrefs.GetInt("ChallengeGuide", 0) == 2 && PlayerPrefs.GetInt("ChallengeTwoGuide", 0) == 0) {
            LevelGuide();
        }
        // Because this write comes after the check, a later Start finds ChallengeGuide at 1 and
        // skips the guide until 2 is stored again.
        PlayerPrefs.SetInt("ChallengeGuide", 1);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
