/*
 * Each collider tagged "Brick" entering this trigger starts the shared alarm and increments this
 * component's own counter.
 */
using UnityEngine;

public class AlarmTrigger_Challenge : MonoBehaviour
{
    int brickNumber = 0;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Brick")
        {
            Alarm.Instance.StartAlarm();
            brickNumber++;
        }
    }
}
