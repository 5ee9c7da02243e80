/*
 * Toggles the stored "Taptic" setting and swaps the button sprite to match. OnEnable shows open
 * when the preference is 1 or unset, and each tap flips it between 1 and 0 and saves it at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Taptic_Menu : MonoBehaviour
{
    private int state=1;

    public Sprite open;
    public Sprite close;
    private void OnEnable()
    {
        state = PlayerPrefs.GetInt("Taptic", 1);
        if (state == 1)
        {
            GetComponent<Image>().sprite = open;
        }
        else
        {
            GetComponent<Image>().sprite = close;
        }
    }
    public void OnTapticBtn()
    {
        if (state == 1)
        {
            state = 0;
            GetComponent<Image>().sprite = close;
        }
        else
        {
            state = 1;
            GetComponent<Image>().sprite = open;
        }

        PlayerPrefs.SetInt("Taptic", state);
    }
}
