/*
 * Applies the same click pulse to the parent transform, whose scale is captured on enable.
 * Removing the listener before adding it keeps repeated enables from stacking handlers.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleUIP : MonoBehaviour
{
    private Vector3 scale = Vector3.one;
    void OnEnable () {
        gameObject.GetComponent<UnityEngine.UI.Button> ().onClick.RemoveListener (OnButtonClick);
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnButtonClick);

        scale = transform.parent.localScale;
    }
    public void OnButtonClick () {
        transform.parent.DOScale (new Vector3(scale.x * 1.1f, scale.y * 1.1f, scale.z * 1.1f), 0.15f).SetUpdate (true).OnComplete (() => {
            transform.parent.DOScale (scale, 0.15f).SetUpdate (true);
        });
    }
}
