/*
 * Slides a side menu open and closed and shows a settings popup that pauses the game. OnMenuBtn
 * toggles between the captured x position and 124 units to its right, fading a dimming mask and
 * the button background along with it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class Menu : MonoBehaviour
{
    public GameObject settingPop;

    public Image mask;
    public Image menuBtnBG;

    private bool menuState;

    private float posX;

    private void Start()
    {
        // Captures the x position 0.1 s after Start; until then posX is 0.
        Invoke("SetInit", 0.1f);
    }

    private void SetInit()
    {
        posX = transform.localPosition.x;
    }   

    public void OnMenuBtn()
    {
        if(menuState)
        {
            transform.DOLocalMoveX(posX, 0.2f);
            mask.DOFade(0, 0.2f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
            });
            menuBtnBG.DOFade(0, 0.2f);

            menuState = false;
        }
        else
        {
            transform.DOLocalMoveX(posX + 124, 0.2f);
            mask.gameObject.SetActive(true);
            mask.DOFade(0.3f, 0.2f);

            menuBtnBG.DOFade(1, 0.2f);

            menuState = true;
        }
    }

    public void OpenSetting()
    {
        settingPop.SetActive(true);
        // From() scales up from 0 to the current scale, and SetUpdate(true) keeps the tween
        // playing after timeScale is set to 0 just below.
        settingPop.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetUpdate(true);

        Time.timeScale = 0;
    }

    public void CloseSetting()
    {
        settingPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(()=> {
            // Restores scale 1 so the next OpenSetting tween has a nonzero end scale.
            settingPop.transform.localScale = Vector3.one;
            settingPop.SetActive(false);

            Time.timeScale = 1.0f;
        });
    }
}
