/*
 * Moves this clickable object along two waypoint paths on a timer and opens an event popup when it
 * is clicked. Start copies the waypoint transforms into position arrays and schedules the first
 * run after 50 seconds. The EventMove coroutine makes three round trips, returns to initPos, and
 * schedules its own next run 90 seconds later. A click stops the movement, sends the object back
 * to initPos and shows the popup with a random type.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Eventt : MonoBehaviour
{
    public Transform initPos;
    public Transform[] pathPos;
    public Transform[] path2Pos;
    private Vector3[] path;
    private Vector3[] path2;
    public GameObject eventPop;
    private static Eventt instance;
    public static Eventt Instance => instance;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        path = new Vector3[pathPos.Length];
        // path2 takes its size from pathPos.Length and the loop indexes path2Pos with the same
        // counter, so path2Pos needs at least as many entries as pathPos.
        path2 = new Vector3[pathPos.Length];
        for (int i = 0; i < pathPos.Length; i++)
        {
            path[i] = pathPos[i].position;
            path2[i] = path2Pos[i].position;
        }
        Invoke("StartMove", 50);
        GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // The integer overload of Random.Range excludes its upper bound, so type is always 1
            // or 2.
            eventPop.GetComponent<EventPop>().type = Random.Range(1, 3);
            eventPop.SetActive(true);
            transform.DOKill();
            // This stops by name, which works because StartMove starts the coroutine with the same
            // string.
            StopCoroutine("EventMove");
            // SetUpdate(true) puts the return tween on unscaled time, so it still plays when
            // Time.timeScale is 0.
            transform.DOMove(initPos.position, 0.5f).SetUpdate(true);
            TTADManager.GetActivity().Call("sendDailyTaskAction",
                              new object[] { "5" });
        });
    }

    IEnumerator EventMove()
    {
        transform.position = initPos.position;
        transform.DOMove(pathPos[0].position, 0.5f);
        yield return new WaitForSeconds(0.5f);
        // Each pass follows path for 6 seconds and then rotates for 1 second, which fits inside
        // the 8-second wait; path2 then does the same. The three passes take about 48 seconds.
        for (int i = 0; i < 3; i++)
        {
            transform.DOPath(path, 6).OnComplete(delegate
            {
                transform.DORotate(new Vector3(0, 0, -45), 1);
            });
            yield return new WaitForSeconds(8);
            transform.DOPath(path2, 6).OnComplete(delegate
            {
                transform.DORotate(new Vector3(0, 0, 0), 1);
            });
            yield return new WaitForSeconds(8);
        }
        transform.DOMove(initPos.position, 0.5f);
        Invoke("StartMove", 90);
        yield return null;
    }
    private void StartMove()
    {
        StartCoroutine("EventMove");
    }
    public void DelayMove()
    {
        Invoke("StartMove", 140);
    }
}
