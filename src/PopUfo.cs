/*
 * Blinks the image by fading it out and back in over 0.45 seconds each, starting a new cycle every
 * 0.9 real-time seconds. It runs on unscaled time, so it keeps blinking while the game is paused.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUfo : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(HideShow());
    }
    IEnumerator HideShow()
    {
        Image image = GetComponent<Image>();
        while (true)
        {
            image.DOFade(0, 0.45f).SetUpdate(true).OnComplete(delegate
            {
                image.DOFade(1, 0.45f).SetUpdate(true);
            });
            yield return new WaitForSecondsRealtime(0.9f);
        }
    }
}
