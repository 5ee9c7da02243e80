/*
 * Shows the league suggestion popup with current and required power and the accumulated attack and
 * discount bonuses. Upgrade and downgrade choices are routed to Progress. Opening pauses game time
 * and disabling resumes it. The button layout depends on whether progress is full and whether the
 * player is in league 0.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SuggestPop : MonoBehaviour
{
    public Transform GO;
    public Text curPower;
    public Text nextPower;

    public Transform suggestPos1;
    public Transform suggestPos2;
    public Transform surePos1;
    public Transform surePos2;

    public GameObject sureBtn;
    public GameObject downGo;
    public GameObject downBtn;

    public Text atkText;
    public Text saleText;

    private void OnEnable () {
        Time.timeScale = 0f;
        int leagueNum = PlayerPrefs.GetInt("league",0);
        // A full progress bar shows the confirm button and places the downgrade group at the first
        // suggestion position. League 0 hides the downgrade button and moves confirm to surePos1.
        if (Progress.Instance.GetFull()) {
            sureBtn.SetActive(true);
            downGo.transform.position = suggestPos1.position;
        }
        else {
            sureBtn.SetActive(false);
            downGo.transform.position = suggestPos2.position;
        }

        if (leagueNum == 0) {
            downBtn.SetActive(false);
            sureBtn.transform.position = surePos1.position;
        }
        else {
            downBtn.SetActive(true);
            sureBtn.transform.position = surePos2.position;
        }

        float cur = Progress.Instance.GetCurPower();
        float next = Progress.Instance.GetNextPower();

        curPower.text = Conversion.StringUnit(cur);
        nextPower.text = Conversion.StringUnit(next);

        GO.transform.DOScale(0f,0.3f).SetUpdate(true).SetEase(Ease.OutQuad).From ().OnComplete (()=>{
        });
        // The next-power text turns green once current power reaches it and red otherwise.
        if (cur >= next) {
            nextPower.color = new Color(114/255f,234/255f,117/255f);
        }
        else {
            nextPower.color = new Color(183/255f,51/255f,31/255f);
        }

        if (leagueNum == 0) {
            Progress.Instance.downButton.interactable = false;
        }
        else {
            Progress.Instance.downButton.interactable = true;
        }

        // The last league index is leagues.Length - 1, and at that league the upgrade button is
        // disabled.
        if (leagueNum >= League.Instance.leagues.Length - 1) {
            Progress.Instance.upButton.interactable = false;
        }

        // 折扣奖励
        float saleDegreeGo = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0f);
        // 攻击奖励
        float atkDegreeGo = PlayerPrefs.GetFloat("rankAddition_ATK", 0);
        atkText.text = "+" + atkDegreeGo + "%";
        saleText.text = "+" + saleDegreeGo + "%";
    }

    private void OnDisable () {
        Time.timeScale = 1f;
    }

    public void OnBackBtn () {
        // Shrinks the popup over 0.2s, then restores scale 1 before deactivating. This lets the
        // From() tween on the next open grow back to full size.
        GO.transform.DOScale(0f,0.2f).SetUpdate(true).SetEase(Ease.InQuad).OnComplete(()=>{
            GO.transform.localScale = Vector3.one;
            gameObject.SetActive (false);
            Progress.Instance.HideDowngradeTip ();
        });
    }

    /// <summary>
    /// Confirms the upgrade through Progress, then hides its upgrade popup.
    /// </summary>
    public void OnUpgradeSureBtn () {
        Progress.Instance.OnSureBtn ();
        Progress.Instance.upgradePop.SetActive (false);
    }
    public void OnUpgradeCancleBtn () {
        Progress.Instance.upgradePop.SetActive (false);
    }

    public void OnDowngradeSureBtn () {
        Progress.Instance.OnDowngradeBtn ();
        Progress.Instance.downgradePop.SetActive (false);
    }
    public void OnDowngradeCancleBtn () {
        Progress.Instance.downgradePop.SetActive (false);
    }

}
