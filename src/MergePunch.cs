/*
 * Shakes the object's rotation for 1 s with 5 to 9 vibrations, then slides it to the sibling "Mid"
 * x position and destroys it. Both tweens ignore timeScale.
 */
using UnityEngine;
using DG.Tweening;

public class MergePunch : MonoBehaviour
{
    private void OnEnable()
    {
        transform.DOPunchRotation(new Vector3(0, 0, 10), 1f, Random.Range(5, 10), 1).OnComplete(() => {
            transform.DOLocalMoveX(transform.parent.Find("Mid").localPosition.x, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(()=> {
                Destroy(gameObject);
            });
        }).SetUpdate(true);
    }
}
