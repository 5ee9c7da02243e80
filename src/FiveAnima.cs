/*
 * Plays a banner animation each time the object is enabled. It moves `move` from initPos to pos1,
 * then fades this image, plays a second sound 0.3 real seconds later and pulls `move` to pos2 with
 * an InBack ease. When the object is named "5XAmia", the end of that move opens the 5X brick mode
 * before the object disables itself. All tweens after the first move run on unscaled time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FiveAnima : MonoBehaviour
{
    public Transform move;

    public Transform pos1;

    public Transform pos2;

    public Transform initPos;

    void OnEnable()
    {
        AudioManager.Instance.PlayAudio("speedUpAudio");
        move.position = initPos.position;
        move.DOMove(pos1.position, 1).OnComplete(delegate
        {
            transform.GetComponent<Image>().DOFade(0, 0.8f).SetDelay(0.4f).SetUpdate(true).OnComplete(delegate
            {
                // Restoring full opacity after the fade makes the next enable start visible.
                transform.GetComponent<Image>().color = new Color(1, 1 ,1 ,1);
            });
            StartCoroutine(PlayAudio());
            move.DOMove(pos2.position, 0.8f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(delegate
            {
                if (transform.name == "5XAmia")
                {
                    BrickGenerate.Instance.OpenBrick5X();
                }
                gameObject.SetActive(false);
            });
        }).SetUpdate(true);
    }

    private IEnumerator PlayAudio()
    {
        yield return new WaitForSecondsRealtime(0.3f);
        AudioManager.Instance.PlayAudio("speedUpAudio2");
    }
}
