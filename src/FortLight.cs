/*
 * Pulses the image alpha between its value at enable and 1.3 times that value, taking 1 second
 * each way, for as long as the object stays enabled.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FortLight : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(StartLight());
    }

    IEnumerator StartLight()
    {
        float lightAlpha = GetComponent<Image>().color.a;

        while (true)
        {
            GetComponent<Image>().DOFade(lightAlpha * 1.3f, 1);
            yield return new WaitForSeconds(1);
            GetComponent<Image>().DOFade(lightAlpha, 1);
            yield return new WaitForSeconds(1);
        }
    }
}
