/*
 * Plays a short transition effect with DOTween each time the object is enabled, lasting about one
 * second. Every fort-tagged sprite fades out and back, the two black bars slide by a third and two
 * thirds of the screen height and return, and the image flashes black then clear.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PassAnima : MonoBehaviour
{
    public Transform blackUp;
    public Transform blackDown;
    public Image image;
    public GameObject[] forts;
    void OnEnable()
    {
        forts = GameObject.FindGameObjectsWithTag("fort");
        for (int i = 0; i < forts.Length; i++)
        {
            SpriteRenderer sr = forts[i].GetComponent<SpriteRenderer>();
            // Each iteration captures its own renderer and original colour, so the completion
            // callback restores that sprite's colour.
            Color color = sr.color;
            sr.DOColor(Color.clear, 0.8f).OnComplete(() =>
            {
                sr.DOColor(color, 0.2f);
            });
        }
        float upPos = blackUp.localPosition.y;
        float downPos = blackDown.localPosition.y;
        blackUp.DOLocalMoveY(blackUp.localPosition.y - Screen.height * 1 / 3f, 0.5f)
            .OnComplete(() => blackUp.DOLocalMoveY(upPos, 0.5f));
        blackDown.DOLocalMoveY(blackDown.localPosition.y + Screen.height * 2 / 3f, 0.5f)
            .OnComplete(() => blackDown.DOLocalMoveY(downPos, 0.5f));

        image.DOColor(Color.black, 0.5f)
            .OnComplete(() => image.DOColor(Color.clear, 0.5f));
    }
}
