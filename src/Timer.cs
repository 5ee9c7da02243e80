/*
 * Speed-up countdown. Lives on the CloneTemp prefab that TimerCreater keeps across scenes.
 * moneyTimeInt is the seconds of speed-up left; it drops by one each real second and at 0 the
 * speed-up ends. It is read back from PlayerPrefs when the clone wakes (before any Start, so
 * ShootShop can resume the speed-up) and stored on quit or pause.
 */
using System.Collections;
using UnityEngine;

public class Timer : MonoBehaviour
{
    [HideInInspector]
    public int moneyTimeInt;

    private static Timer instance;
    public static Timer Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
        moneyTimeInt = PlayerPrefs.GetInt("moneyTimeInt", 0);
    }

    void Start()
    {
        if (moneyTimeInt > 0)
        {
            StartCoroutine("CountDown");
        }
    }

    public void StartCountDown(float t)
    {
        moneyTimeInt = (int)t;
        StopCoroutine("CountDown");
        StartCoroutine("CountDown");
    }

    IEnumerator CountDown()
    {
        while (moneyTimeInt > 0)
        {
            yield return new WaitForSecondsRealtime(1f);
            moneyTimeInt--;
        }
        moneyTimeInt = 0;
        // The Challenge scene has no ShootShop.
        if (ShootShop.Instance)
        {
            ShootShop.Instance.speedUp = false;
            ShootShop.Instance.speed = 1f;
        }
    }

    public string FormatTime(int seconds)
    {
        if (seconds < 0) seconds = 0;
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
            PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
    }
}
