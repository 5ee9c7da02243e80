/*
 * Plays a light haptic on each button click while the Taptic preference is 1, which is its
 * default.
 */
using UnityEngine;

public class TapticUI : MonoBehaviour
{
    void OnEnable () {
        gameObject.GetComponent<UnityEngine.UI.Button> ().onClick.RemoveListener (OnButtonClick);
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnButtonClick);
    }
    public void OnButtonClick () {
        if (PlayerPrefs.GetInt ("Taptic", 1) == 1) {
            MultiHaptic.HapticLight();
        }
    }
}
