/*
 * Pulses the object by punching its scale by 0.1 over 0.5s, looping forever in yoyo.
 */
using UnityEngine;
using DG.Tweening;

public class EventPS : MonoBehaviour {
    void Start()
    {
        transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 3).SetLoops(-1,LoopType.Yoyo);
    }

}
