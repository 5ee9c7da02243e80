/*
 * Keeps gold in the PlayerPrefs string "Gold", defaulting to 1000, and shows it as "$" plus
 * Conversion.StringUnit. Every change rewrites the stored value and the label together.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gold : MonoBehaviour
{
    public Text gold;

    private static Gold instance;
    public static Gold Instance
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
        UpdateGold();
    }

    public void GetGold(float number)
    {
        float _d = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        _d += number;
        gold.text = "$" + Conversion.StringUnit(_d);
        // ToString("0") saves gold as a whole number, so fractions are rounded on each save.
        PlayerPrefs.SetString("Gold", _d.ToString("0"));
    }
    public void UseGold(float number)
    {
        float _d = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        float _r = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0f);
        // Applies the rank discount percent; a price of 1000 with a discount of 20 removes 800.
        _d -= number * (100 - _r) / 100;
        gold.text = "$" + Conversion.StringUnit(_d);
        PlayerPrefs.SetString("Gold", _d.ToString("0"));
    }
    public void UpdateGold()
    {
        float _d = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        // A negative balance is reset to 0 both on screen and in storage.
        if (_d < 0)
        {
            _d = 0;
            PlayerPrefs.SetString("Gold", "0");
        }
        gold.text = "$" + Conversion.StringUnit(_d);
    }
}
