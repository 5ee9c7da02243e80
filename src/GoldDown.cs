/*
 * Drops coins from this object while it is enabled. Bursts of 1–3 coins spawn 0.04 seconds apart
 * with 0.2-second gaps between bursts. Each coin falls 1.3 screen heights in local units over 2.5
 * seconds, spins at random and is destroyed after 3 seconds. CloseGoldDown stops spawning and
 * disables the object 3 seconds later, which lets the coins already falling finish.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class GoldDown : MonoBehaviour
{
    public GameObject gold;
    void OnEnable()
    {
        // The coroutine is started by name so that CloseGoldDown can stop it with StopCoroutine
        // using the same string.
        StartCoroutine("GenerateGoldDown");
    }
    public void CloseGoldDown()
    {
        StopCoroutine("GenerateGoldDown");
        Invoke("Close", 3);
    }
    private void Close()
    {
        gameObject.SetActive(false);
    }
    IEnumerator GenerateGoldDown()
    {
        while (true)
        {
            // Random.Range(1, 4) is drawn again on every check of the loop condition, and the
            // burst ends at the first draw that is not above i, which gives 1 to 3 coins.
            for (int i = 0; i < Random.Range(1, 4); i++)
            {
                GenerateGold();
                yield return new WaitForSeconds(0.04f);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
    void GenerateGold()
    {
        GameObject goldInstance = Instantiate(gold, transform);
        goldInstance.transform.position += new Vector3(Random.Range(-3f, 3f), 0, 0);
        goldInstance.transform.DOLocalMove(goldInstance.transform.localPosition + new Vector3(0, -Screen.height * 1.3f, 0), 2.5f).SetEase(Ease.InBack);
        goldInstance.transform.DORotate(new Vector3(Random.Range(0, 30), Random.Range(0, 30), Random.Range(0, 360)), 2);
        Destroy(goldInstance, 3);
    }
}
