/*
 * Pauses play while a sell popup is open: on enable it sets time scale to zero, scales the panel
 * in, and shows ShopManager's sprite and price for fortIndex, so fortIndex and tankMerge must be
 * set first. Confirm resumes time, destroys the popup, calls ClearSelf and passes a tenth of the
 * price to FlyDiamond. Cancel resumes, scales the panel out, then destroys it and calls ResetSelf.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TK.PropertyDrawer;

//合战回收


public class TrashPop : MonoBehaviour
{
    public GameObject trashPop;
    public Image fort;
    public Text gold;
    public Button confirm;
    public Button cancle;

    [HideInInspector]
    public int fortIndex;
    [HideInInspector]
    public TankMerge tankMerge;

    private void OnEnable()
    {
        Time.timeScale = 0;
        // SetUpdate(true) runs the tween on unscaled time, since time scale is now zero.
        trashPop.transform.DOScale(1, .5f).SetEase(Ease.OutBack).SetUpdate(true);
        fort.sprite = ShopManager.Instance.fortSprite[fortIndex];
        float getGold = ShopManager.Instance.fortInitPrice[fortIndex];
        gold.text = "$" + Conversion.StringUnit(getGold);
        

        confirm.onClick.AddListener(() =>
        {
            Time.timeScale = 1;
            Destroy(gameObject);
            tankMerge.ClearSelf();

            // For example, a price of 500 gives 50.
            float getDiamnon = getGold / 10f;
            FlyDiamond.Instance.DestroyBrick(GameObject.Find("trashcan").transform, getDiamnon, true, true, false);
        });

        cancle.onClick.AddListener(() =>
        {
            Time.timeScale = 1;
            trashPop.transform.DOScale(0, .3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
            {
                Destroy(gameObject);
                tankMerge.ResetSelf();
            });
        });
    }
}
