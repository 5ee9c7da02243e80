/*
 * Drops fort packages onto random empty slots every 20 seconds once the drag guide flag is set.
 * After five counted drops the next drop is a big package, and further drops stay normal until it
 * is clicked. Clicking it pauses the game and opens a popup whose reward handler adds a burst of
 * four packages. Bursts run in PackageEvent, share saveNumber as the count left, and set accuing
 * so their drops don't count toward the next big package.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PackageManager : MonoBehaviour
{
    public GameObject fortPackage;
    public GameObject fortPackage_big;

    public GameObject bigPop;
    public GameObject popMask;
    public Button adBtn;

    /// <summary>
    /// Packages the running burst still owes; 0 means no burst is pending, which GenerateByBig
    /// checks.
    /// </summary>
    [HideInInspector]
    public int saveNumber;
    /// <summary>
    /// Counted drops since the last big package was spawned or clicked; at 5 the next drop is big.
    /// </summary>
    private int accuNumber;

    /// <summary>
    /// True while a big package is on the board, keeping further drops normal until OnBigClick
    /// clears it.
    /// </summary>
    bool hasAccu = false;

    /// <summary>
    /// Set during a PackageEvent burst so its drops leave accuNumber unchanged.
    /// </summary>
    bool accuing = false;

    private static PackageManager instance;
    public static PackageManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // First drop 20 seconds after start, then every 20 seconds; the bool result is ignored
        // here.
        InvokeRepeating("AutoGenerate", 20f, 20f);
    }

    /// <summary>
    /// Returns true only when a package was placed; false when no slot is empty or the guide flag
    /// is still 0.
    /// </summary>
    bool AutoGenerate()
    {
        List<Transform> emptyList = Plantform.Instance.GetEmptySpace();
        if (emptyList.Count > 0)
        {
            //吸收后
            if (PlayerPrefs.GetInt("DeagGuide") != 0)
            {
                //生成随机空位上包
                Transform emptyTrans = emptyList[Random.Range(0, emptyList.Count)];
                Vector3 tarPos = emptyTrans.position + new Vector3(0, 10, 0);

                // Example: after five timer drops accuNumber is 5 and hasAccu false, so this drop
                // is big.
                if (accuNumber < 5 || hasAccu)
                {
                    GameObject go = Instantiate(fortPackage, tarPos, Quaternion.identity, GameObject.Find("Canvas").transform);

                    // Slot names carry the index after "form", so plantform7 splits into plant and
                    // 7, giving 7.
                    int index = int.Parse(emptyTrans.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);

                    go.GetComponent<FortPackage>().index = index;
                    go.GetComponent<FortPackage>().fortIndex = ShopManager.Instance.boxLv[PlayerPrefs.GetInt("maxFortLv", 1) - 1];

                    // The slot is registered in plantforms_go as soon as the package spawns,
                    // before the drop tween ends.
                    Plantform.Instance.plantforms_go[index] = go.transform;

                    // Stores the package level under the slot key; big packages below are
                    // registered but not stored here.
                    PlayerPrefs.SetInt("plantform" + index, ShopManager.Instance.boxLv[PlayerPrefs.GetInt("maxFortLv", 1) - 1]);

                    go.transform.DOMove(emptyTrans.position, 0.5f).OnComplete(() => {
                        go.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10).OnComplete(() => {
                            go.transform.DOPunchRotation(new Vector3(0, 0, 5), 1f, Random.Range(5, 10)).SetLoops(-1, LoopType.Incremental);
                        });
                    });

                    if (!accuing)
                    {
                        accuNumber++;
                    }
                }
                else
                {
                    GameObject go = Instantiate(fortPackage_big, tarPos, Quaternion.identity, GameObject.Find("Canvas").transform);

                    int index = int.Parse(emptyTrans.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);

                    Plantform.Instance.plantforms_go[index] = go.transform;

                    go.transform.DOMove(emptyTrans.position, 0.5f).OnComplete(() => {
                        go.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10).OnComplete(() => {
                            go.transform.DOPunchRotation(new Vector3(0, 0, 5), 1f, Random.Range(5, 10)).SetLoops(-1, LoopType.Incremental);
                        });
                    });

                    accuNumber = 0;
                    hasAccu = true;

                    go.GetComponent<Button>().onClick.AddListener(()=> {
                        OnBigClick(go, index);
                    });
                }

                return true;
            }
        }
        return false;
    }

    IEnumerator PackageEvent()
    {
        saveNumber = 4;
        accuing = true;
        // Failed attempts don't decrement, so the burst retries every 0.3 s of scaled time until
        // four are placed.
        while (saveNumber > 0)
        {
            if (AutoGenerate())
            {
                saveNumber--;
            }

            yield return new WaitForSeconds(0.3f);
        }
        accuing = false;
        yield return null;
    }

    public void GenerateByEvent()
    {
        StartCoroutine(PackageEvent());
    }

    /// <summary>
    /// Tops up a burst still running instead of starting another: with 2 left, saveNumber becomes
    /// 6.
    /// </summary>
    public void GenerateByBig()
    {
        if (saveNumber == 0)
        {
            StartCoroutine(PackageEvent());
        }
        else
        {
            saveNumber += 4;
        }
    }

    /// <summary>
    /// Every tween here uses SetUpdate(true) so it still plays on unscaled time while timeScale is
    /// 0.
    /// </summary>
    void OnBigClick(GameObject go, int index)
    {
        Time.timeScale = 0;
        popMask.SetActive(true);
        popMask.GetComponent<Image>().DOFade(0, 0.2f).From().SetUpdate(true);
        bigPop.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetUpdate(true);
        // The big package is removed and the counters reset as the popup opens, whether or not the
        // ad is watched.
        go.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(()=> {
            Destroy(go);
            Plantform.Instance.plantforms_go[index] = null;

            accuNumber = 0;
            hasAccu = false;
        }).SetUpdate(true);

        CheckBtn();
    }

    public void OnSureBtn()
    {
        // With no ad ready, shows a 3 second tip chosen by ReadLanguage and leaves the popup open.
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage()?"广告尚未加载, 请稍后再试": "Ad not ready, try again later", 3f);
            return;
        }
        TTADManager.Instance.Ad_Show_Event("occupied_package");
        TTADManager.Instance.Ad_Button_Click("occupied_package");

        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        // The burst, popup close and unpause all wait until the reward finishes.
        TTADManager.Instance.RewardFinish += delegate ()
        {
            TTADManager.Instance.Ad_View("occupied_package");

            GenerateByBig();

            bigPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
            {
                bigPop.transform.localScale = Vector3.one;
                popMask.SetActive(false);
            }).SetUpdate(true);
            // After fading out, alpha is set back to 190/255 so the next From() fade-in ends at
            // that value.
            popMask.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(()=> {
                popMask.GetComponent<Image>().color = new Color(popMask.GetComponent<Image>().color.r, popMask.GetComponent<Image>().color.g, popMask.GetComponent<Image>().color.b, 190 / 255f);
            }).SetUpdate(true);


            Time.timeScale = 1;
        };
    }

    /// <summary>
    /// Closes the popup like the reward path, resuming time but granting no packages.
    /// </summary>
    public void OnCloseBtn()
    {
        bigPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            bigPop.transform.localScale = Vector3.one;
            popMask.SetActive(false);
        }).SetUpdate(true);
        popMask.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(() => {
            popMask.GetComponent<Image>().color = new Color(popMask.GetComponent<Image>().color.r, popMask.GetComponent<Image>().color.g, popMask.GetComponent<Image>().color.b, 190 / 255f);
        }).SetUpdate(true);


        Time.timeScale = 1;
    }

    void CheckBtn()
    {

    }
}
