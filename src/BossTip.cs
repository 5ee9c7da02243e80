/*
 * Pulses this `Text` three times each time it is enabled, fading it in over 1 s and out over 1 s.
 * It then restores the original colour and deactivates itself. Disabling it stops the cycle.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BossTip : MonoBehaviour
{
    private void OnEnable() {
        StartCoroutine(nameof(Fade));
    }
    
    private void OnDisable() {
        StopCoroutine(nameof(Fade));
    }

    /// <summary>
    /// 渐出渐隐
    /// </summary>
    /// <returns></returns>
    IEnumerator Fade() {

        Text text = GetComponent<Text>();

        Color oldColor = text.color;
        
        for (int i = 0; i <= 2; i++) {
            text.DOColor(new Color(oldColor.r, oldColor.g, oldColor.b, 1),1f).OnComplete(()=> {
                text.DOColor(new Color(oldColor.r, oldColor.g, oldColor.b, 0), 1f);
            });
            // Each pass waits the 2 s the fade-in and fade-out take, in scaled time.
            yield return new WaitForSeconds(2);
        }

        // Puts back the colour saved at the start, so the next enable starts from the same alpha.
        text.color = oldColor;
        gameObject.SetActive(false);
    }
}
