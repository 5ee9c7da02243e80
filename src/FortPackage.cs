/*
 * Opens itself after 8 seconds if it has not been clicked. Opening destroys the package and
 * generates fort `index` at platform slot fortIndex - 1, so fortIndex counts from 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FortPackage : MonoBehaviour
{
    [HideInInspector]
    public int fortIndex;
    [HideInInspector]
    public int index;

    private void OnEnable()
    {
        Invoke("OnClick" , 8);
    }
    public void OnClick()
    {
        Destroy(gameObject);
        FortGenerate.Instance.GenerateFort(index, Plantform.Instance.forts[fortIndex - 1].gameObject);
    }
}
