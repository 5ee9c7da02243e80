/*
 * Pulses the attached Image between full and half opacity every two real seconds while enabled, so
 * the wheel's prize highlights blink even while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class TurntableBound : MonoBehaviour
{
    private Image image;

    private void OnEnable()
    {
        image = GetComponent<Image>();
        StartCoroutine(FadeBound());
    }

    IEnumerator FadeBound()
    {
        while (true)
        {
            image.DOFade(0.5f, 1f).OnComplete(() =>
            {
                image.DOFade(1, 1f).SetUpdate(true);
            }).SetUpdate(true);
            yield return new WaitForSecondsRealtime(2);
        }
    }
}
