/*
 * Drives the tutorial steps through a scene-wide instance set in Awake. Each step hands its
 * highlight rect to Guide.Instance._target, tweens that rect's scale over 0.7 s, and activates a
 * finger object whose BuyFinger child gets ReMove. Steps chain by hiding the previous finger:
 * MergeGuide hides the buy finger, DragGuide hides the merge finger, and BeatGuide hides the aim
 * finger. Most later steps also switch on Progress.Instance.guide first.
 */
using UnityEngine;
using DG.Tweening;

public class GuideManager : MonoBehaviour
{
    /// <summary>
    /// Null until Awake has run on the GuideManager in the scene; a second instance would overwrite
    /// it.
    /// </summary>
    public static GuideManager Instance
    {
        get
        {
            return instance;
        }
    }
    private static GuideManager instance;

    public RectTransform buyRect, mergeRect, aimRect;
    public RectTransform dragRect, downgradeRect, beatRect;
    public RectTransform autoMergeRect, challengeRect, powerRect, powerTwoRect;

    public GameObject buyFinger, mergeFinger, aimFinger;
    public GameObject dragFinger, beatFinger, autoMergeFinger, challengeFinger;
    public GameObject powerFinger, powerTwoFinger;

    private void Awake()
    {
        instance = this;
    }

    public void BuyGuide()
    {
        Guide.Instance._target = buyRect;

        // Grows the buy rect to 1.1 and centres it, while MergeGuide and DragGuide return their
        // rects to scale 1 at fixed local positions.
        buyRect.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);
        buyRect.DOLocalMove(new Vector3(0, 0, 0), 0.7f).OnComplete(() =>
        {
           
        });
        buyFinger.SetActive(true);
        buyFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    public void MergeGuide()
    {
        Guide.Instance._target = mergeRect;
        buyFinger.SetActive(false);
        mergeRect.DOScale(new Vector3(1, 1, 1), 0.7f);
        mergeRect.DOLocalMove(new Vector3(67, 0, 0), 0.7f).OnComplete(()=> {
        });
        mergeFinger.SetActive(true);
        mergeFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    public void AimGuide()
    {
        Guide.Instance._target = aimRect;
        aimRect.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);
        aimFinger.SetActive(true);
        aimFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    public void AutoMergeGuide()
    {
        Progress.Instance.guide.SetActive(true);
        Guide.Instance._target = autoMergeRect;
        autoMergeRect.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);
        autoMergeFinger.SetActive(true);
        autoMergeFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    public void ChallangeGuide()
    {
        Progress.Instance.guide.SetActive(true);
        Guide.Instance._target = challengeRect;
        challengeRect.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);
        challengeFinger.SetActive(true);
        challengeFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    /// <summary>
    /// LeagueGuide and LeagueClickGuide differ only in their pairing: powerRect with powerFinger,
    /// and powerTwoRect with powerTwoFinger.
    /// </summary>
    public void LeagueGuide()
    {
        Progress.Instance.guide.SetActive(true);
        Guide.Instance._target = powerRect;
        powerRect.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);
        powerFinger.SetActive(true);
        powerFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    public void LeagueClickGuide()
    {
        Progress.Instance.guide.SetActive(true);
        Guide.Instance._target = powerTwoRect;
        powerTwoRect.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);
        powerTwoFinger.SetActive(true);
        powerTwoFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    public void BeatGuide()
    {
        Progress.Instance.guide.SetActive(true);
        aimFinger.SetActive(false);
        Guide.Instance._target = beatRect;
        beatRect.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f);
        beatFinger.SetActive(true);
        beatFinger.GetComponentInChildren<BuyFinger>().ReMove(Vector3.zero, false);
    }

    /// <summary>
    /// This is the only step that passes a caller-supplied position and true to ReMove; every other
    /// step that calls ReMove passes Vector3.zero and false.
    /// </summary>
    public void DragGuide(Vector3 trans)
    {
        Guide.Instance._target = dragRect;
        mergeFinger.SetActive(false);
        dragRect.DOScale(new Vector3(1, 1, 1), 0.7f);
        dragRect.DOLocalMove(new Vector3(145.5f, 92.9f, 0), 0.7f).OnComplete(() =>
        {
        });
        dragFinger.SetActive(true);
        dragFinger.GetComponentInChildren<BuyFinger>().ReMove(trans, true);
    }

    public void DowngradeGuide()
    {
        Guide.Instance._target = downgradeRect;
        // Both tweens use SetUpdate(true) so they still play while Time.timeScale is 0; no finger
        // is shown for this step.
        downgradeRect.DOScale(new Vector3(1, 1, 1), 0.7f).SetUpdate(true);

        downgradeRect.DOLocalMove(new Vector3(0, 0, 0), 0.7f).OnComplete(() =>
        {

        }).SetUpdate(true);
    }
}
