/*
 * Keeps this panel at local Y 2436 until shown; the back button tweens it there again and resumes
 * game time.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 星星兑换界面
/// </summary>
public class StarShop : MonoBehaviour
{
    void Start()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, 2436, transform.localPosition.z);
    }

    public void OnBackBtn()
    {
        // Unscaled, so it can slide while the game is paused.
        transform.DOLocalMoveY(2436, 0.3f).SetUpdate(true);
        Time.timeScale = 1;
    }
}
