/*
 * Moves brick down by speed world units every half second with a linear tween, for as long as the
 * object stays enabled. Each step starts from the brick's current position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Move_Challenge : MonoBehaviour {
    public Transform brick;
    public float speed = 1;
    void OnEnable()
    {
        StartCoroutine(Move());
    }
    IEnumerator Move()
    {
        float time = 0.5f;
        while (true)
        {
            brick.DOMove(brick.position + new Vector3(0, -speed, 0), time).SetEase(Ease.Linear);
            yield return new WaitForSeconds(time);
        }
    }
}
