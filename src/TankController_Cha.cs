/*
 * Turns the object toward the pointer while Challenge.Instance.targeting_self is set, easing its
 * up axis a little each frame. On screens with a 2.16 height-to-width ratio it is also moved down
 * once at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 机甲控制器
/// </summary>
public class TankController_Cha : MonoBehaviour
{
    private Transform[] bricks;

    private void Start()
    {
        // The coroutine is started by its name string, so renaming the method breaks this call.
        StartCoroutine("StartRotateSlef");
        //如果是FOLD phone 向下偏移一些
        if (Mathf.Abs(Screen.height * 1.0f / Screen.width - 2.16f) < 0.01f)
        {
            // For example, at 2340x1080 the ratio is about 2.1667, which is within 0.01 of 2.16,
            // so the object moves down 1.3 units.
            transform.position -= new Vector3(0, 1.3f, 0);
        }
    }
    IEnumerator StartRotateSlef()
    {
        while (true)
        {
            if (Challenge.Instance.targeting_self)
            {
                // The target's z is fixed at 90, and Time.deltaTime is used as the lerp factor, so
                // the up axis turns only a small fraction toward the pointer each frame.
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // 获取两点之间向量
                Vector3 deltaPos = new Vector3(point.x, point.y + 0.2f, 90) - this.transform.position;
                // 该物体朝向为 两点之间向量
                transform.up = Vector3.Lerp(transform.up, deltaPos, Time.deltaTime);
            }
            yield return null;
        }
    }

}
