/*
 * Keeps the player's star count in the PlayerPrefs key "star" and mirrors it into the diamond
 * Text, and animates a star gift popup in and out. Other scripts reach it through the static
 * Instance, which Awake assigns.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Diamond : MonoBehaviour
{
    public Text diamond;
    public GameObject starGift;
    public Image starGiftBG;

    /// <summary>
    /// Assigned in Awake, so it is null until this object has awoken.
    /// </summary>
    private static Diamond instance;
    public static Diamond Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateDiamond();
    }

    public void GetDiamond(int number)
    {
        // Reads the count, adjusts it, refreshes the label and writes it back, so the label and
        // the stored value stay equal.
        int _d = PlayerPrefs.GetInt("star", 0);
        _d += number;
        diamond.text = _d.ToString();
        PlayerPrefs.SetInt("star", _d);
    }
    public void UseDiamond(int number)
    {
        int _d = PlayerPrefs.GetInt("star", 0);
        _d -= number;
        diamond.text = _d.ToString();
        PlayerPrefs.SetInt("star", _d);
    }
    //更新钻石UI
    public void UpdateDiamond()
    {
        int _d = PlayerPrefs.GetInt("star", 0);
        diamond.text = _d.ToString();
    }

    //开启星星大礼包弹窗
    public void OpenStarGift()
    {
        // Pauses the game; SetUpdate(true) on the tweens makes them run on unscaled time so they
        // still play while paused.
        Time.timeScale = 0f;
        starGiftBG.gameObject.SetActive(true);
        // From() fades the background in from alpha 0 to whatever alpha it currently has.
        starGiftBG.DOFade(0f, 0.2f).From().SetUpdate(true);
        starGift.transform.DOScale(0f, 0.2f).From().SetEase(Ease.OutBack).SetUpdate(true);
    }
    //关闭星星大礼包弹窗
    public void CloseStarGift()
    {
        starGiftBG.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            // Restores the dimmed alpha so the next OpenStarGift has a non-zero target to fade in
            // to.
            starGiftBG.color = new Color(starGiftBG.color.r, starGiftBG.color.g, starGiftBG.color.b, 200f / 255f);
            starGiftBG.gameObject.SetActive(false);
            // Time resumes only if the shop is not also open.
            if (!ShootShop.Instance.shop.activeSelf)
            {
                Time.timeScale = 1f;
            }
        });
        starGift.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            // Resets the scale, because OpenStarGift's From() grows the popup back to its current
            // scale, and a scale of 0 would keep it invisible.
            starGift.transform.localScale = Vector3.one;
        });
    }
}
