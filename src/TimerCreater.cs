/*
 * The static flag lets only the first `Awake` in the whole session create the clone. That clone
 * survives scene loads, and later instances create nothing.
 */
using UnityEngine;

public class TimerCreater : MonoBehaviour
{
    public GameObject CloneTemp;
    GameObject clone;
    public static bool IsHaveUsed = false;

    void Awake()
    {
        if (!IsHaveUsed)
        {
            clone = Instantiate(CloneTemp, transform.position, transform.rotation);
            IsHaveUsed = true;
            DontDestroyOnLoad(clone.transform.gameObject);
        }
    }
}
