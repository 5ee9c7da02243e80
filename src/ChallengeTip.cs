/*
 * Makes the object wobble. Every 2 seconds it punches its z rotation by 40 degrees over 1s with 4
 * vibrations, then plays the same punch in From mode, repeating while the object stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeTip : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        while (true)
        {
            transform.DOPunchRotation(new Vector3(0, 0, 40), 1, 4).SetEase(Ease.Linear).OnComplete(() =>
            {
                transform.DOPunchRotation(new Vector3(0, 0, 40), 1, 4).SetEase(Ease.Linear).From();
            });
            yield return new WaitForSeconds(2);
        }
    }
}
