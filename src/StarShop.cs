using UnityEngine;
using DG.Tweening;

/// <summary>
/// 星星兑换界面
/// </summary>
public class StarShop : MonoBehaviour
{
    void Start()
    {
        transform.localPosition = new Vector3(transform.position.x, 2436, transform.position.z);
    }

    public void OnBackBtn()
    {
        transform.DOLocalMoveY(2436, 0.3f).SetUpdate(true);
        Time.timeScale = 1;
    }
}
