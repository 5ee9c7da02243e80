/*
 * Plays the click sound through AudioManager whenever the Button on this same object is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
public class AudioClick : MonoBehaviour
{
    private void OnEnable()
    {
        // 1.为了保证自身脚本中的方法在最后执行 先清除原来的绑定监听
        GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        // 2.绑定监听
        GetComponent<Button>().onClick.AddListener(OnButtonClick);
    }
    public void OnButtonClick()
    {
        AudioManager.Instance.PlayAudio("clickAudio");
    }
}
