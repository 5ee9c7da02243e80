/*
 * Runs the same looping slide-and-fade hint as the finger, started once in Start. Because its
 * waits use real time and its tweens use unscaled time, it keeps cycling while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DowngradeTip : MonoBehaviour
{
    public Transform start;
    public Transform end;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        while (true)
        {
            // Each pass snaps back to start when its 0.8 s move ends, which is just when the next
            // pass begins.
            this.transform.DOLocalMove(end.localPosition, 0.8f, false).OnComplete(() =>
            {
                this.transform.localPosition = start.localPosition;
            }).SetUpdate(true);

            transform.GetComponent<Image>().DOFade(0.3f, 0.8f).OnComplete(() =>
            {
                transform.GetComponent<Image>().color = Color.white;
            }).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.8f);
        }
    }
}
