/*
 * Loops a pointing-finger hint from start to end every 0.8 seconds, fading its Image to 0.3
 * opacity and snapping back at the end of each pass. ReMove can first place start on a given
 * position, then restarts the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class BuyFinger : MonoBehaviour
{
    public Transform start;
    public Transform end;

    public void  ReMove(Vector3 tank,bool hasTank)
    {
        if (hasTank)
        {
            start.position = tank;
            this.transform.localPosition = start.localPosition;
        }
        // The coroutine was started by name, so it can be stopped by name; killing this
        // transform's tweens as well keeps restarted loops from stacking moves.
        StopCoroutine("Move");
        transform.DOKill();
        StartCoroutine("Move");
    }

    IEnumerator Move()
    {
        while (true)
        {
            this.transform.DOLocalMove(end.localPosition, 0.8f, false).OnComplete(() =>
            {
                this.transform.localPosition = start.localPosition;
            }).SetUpdate(true);

            transform.GetComponent<Image>().DOFade(0.3f, 0.8f).OnComplete(() =>
            {
                transform.GetComponent<Image>().color = Color.white;
            }).SetUpdate(true);
            yield return new WaitForSeconds(0.8f);
        }
    }
}
