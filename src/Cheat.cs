/*
 * Debug panel handlers that read numbers typed into child input fields and pass them to the
 * diamond, league and gold singletons. Other handlers rewrite or wipe saved preferences and reload
 * the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cheat : MonoBehaviour
{
    public void GetStar()
    {
        // An empty field returns early; other non-numeric text makes int.Parse throw.
        if (transform.Find("star").GetComponentInChildren<UnityEngine.UI.InputField>().text == "") return;

        int num = int.Parse(transform.Find("star").GetComponentInChildren<UnityEngine.UI.InputField>().text);
        Diamond.Instance.GetDiamond(num);
    }

    public void ChooseLevel()
    {
        if (transform.Find("league").GetComponentInChildren<UnityEngine.UI.InputField>().text == "") return;

        int num = int.Parse(transform.Find("league").GetComponentInChildren<UnityEngine.UI.InputField>().text);
        // Only the upper end is capped, so 60 becomes 45.
        if (num > 45) num = 45;
        League.Instance.SetLeague(num);
    }

    public void GetGold()
    {
        if (transform.Find("gold").GetComponentInChildren<UnityEngine.UI.InputField>().text == "") return;
        float num = float.Parse(transform.Find("gold").GetComponentInChildren<UnityEngine.UI.InputField>().text);
        Gold.Instance.GetGold(num);
    }

    public void UnlockShop()
    {
        PlayerPrefs.SetInt("maxFortLv", 50);
    }

    public void ResetGame()
    {
        PlayerPrefs.DeleteAll();
        // Time.timeScale carries over a scene load, so it is reset to 1 here in case the game was
        // paused.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnBackBtn()
    {
        gameObject.SetActive(false);
    }
}
