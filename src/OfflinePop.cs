/*
 * An offline reward popup. It enables its star button only when the saved star count covers the
 * shop's star price. The ad button polls ad readiness for up to 5.5 s, then either claims the
 * reward or shows a network tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class OfflinePop : MonoBehaviour
{
    public Transform adBtn; 
    public Transform starBtn;
    public GameObject loading;
    public Text starNum;

    private void OnEnable()
    {
        int currentStar = PlayerPrefs.GetInt("star", 0);
        int needStar = ShopManager.Instance.GetStarPrice();
        starNum.text = needStar.ToString();

        if (currentStar < needStar)
        {
            CloseBtn(starBtn);
        }
        else
        {
            CloseBtn(starBtn, 1);   // open again after a closed showing
        }
    }

    private void CloseBtn(Transform trans, float alpha = 0.25f)
    {
        // Only an alpha of exactly 1 leaves the button clickable; the default 0.25 both dims and
        // disables it.
        trans.GetComponent<Button>().interactable = alpha == 1;
        trans.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
        trans.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, alpha);
        trans.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, alpha);
        // The "number" child is optional, so it is recoloured only when present.
        if(trans.Find("number"))
        {
            trans.Find("number").GetComponent<Text>().color = new Color(1, 1, 1, alpha);
        }
    }

    public void OnAdBtn()
    {
        loading.SetActive(true);

        StartCoroutine(CheckOfflineAD());
    }

    private IEnumerator CheckOfflineAD()
    {
        float time = 0;

        while(true)
        {
            if(TTADManager.Instance.couldShow)
            {
                OfflineReward.Instance.GetAdOfflineReward();
                loading.SetActive(false);

                yield break;
            }

            time += 0.5f;

            // time grows by 0.5 before this check, so it first exceeds 5.5 on the twelfth pass,
            // after eleven realtime waits of 0.5 s.
            if(time>5.5f)
            {
                TipPop.GenerateTip("Please check your network connection", 1);

                yield return new WaitForSecondsRealtime(1);

                loading.SetActive(false);
                yield break;
            }

            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
