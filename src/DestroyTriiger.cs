/*
 * Any collider tagged "Brick" entering this trigger clears the whole screen through `Progress`.
 */
using UnityEngine;

public class DestroyTriiger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Brick")
        {
            Progress.Instance.AllScreenKill(true);
        }
    }
}
