/*
 * Opens the cheat panel through a hidden tap code. StartCheat begins a realtime poll every 0.1 s
 * that waits for the three tap counters to read exactly 6, 2 and 8.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheatBtn : MonoBehaviour
{
    private int point1, point2, point3;

    public GameObject cheat;
    private void OnEnable()
    {
        point1 = 0;
        point2 = 0;
        point3 = 0;
    }

    private void OnDisable()
    {
        StopCoroutine("CheckPoint"); 
    }

    public void StartCheat()
    {
        StartCoroutine("CheckPoint");
    }

    public void OnPoint1()
    {
        point1++;
    }

    public void OnPoint2()
    {
        point2++;
    }

    public void OnPoint3()
    {
        point3++;
    }

    private IEnumerator CheckPoint()
    {
        point1 = 0;
        point2 = 0;
        point3 = 0;

        while (true)
        {
            // Counts must match exactly: a seventh tap on point1 keeps the panel closed until
            // StartCheat restarts the poll and zeroes the counters.
            if (point1 ==6 && point2 == 2 && point3 == 8)
            {
                cheat.SetActive(true);
                yield break;
            } 

            yield return new WaitForSecondsRealtime(0.1f); 
        }
    }
}
