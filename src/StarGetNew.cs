/*
 * Slides the star panel into view with an unscaled tween, refreshes its star count from
 * PlayerPrefs and pauses the game.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 星星领取页
/// </summary>
public class StarGetNew : MonoBehaviour
{
    public GameObject starShop;
    public Text starText;
    public Transform generateStarPos;

    public void OpenStarNew()
    {
        //最后出现UI
        starShop.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).
            OnComplete(()=> {
                // Called after the slide ends; the timescale is then set back to 0.
                ShootShop.Instance.OnShopBackBtn();
                Time.timeScale = 0;
            });

        //更新商店星星数量
        int minestar = PlayerPrefs.GetInt("star",0);
        starText.text = minestar.ToString();

        Time.timeScale = 0;
    }
}
