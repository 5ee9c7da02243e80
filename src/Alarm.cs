/*
 * Shows and hides the alarm warning when a brick crosses the alarm line.
 */
using UnityEngine;

public class Alarm : MonoBehaviour
{
    public GameObject alarm; // the warning shown while bricks are near the bottom

    private static Alarm instance;
    public static Alarm Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void StartAlarm()
    {
        alarm.SetActive(true);
    }

    public void StopAlarm()
    {
        alarm.SetActive(false);
    }
}
