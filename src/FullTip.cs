/*
 * Hides the tip 1.5 seconds after each enable, counted in real time, so it still works while
 * Time.timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class FullTip : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(HideSelf());
    }
    private IEnumerator HideSelf()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        gameObject.SetActive(false);
    }
}
