/*
 * Fits the orthographic camera and UI to the screen once in Start and keeps the device from
 * sleeping. It enlarges orthographicSize until at least devWidth world units fit across the
 * screen. On screens whose height is 2.16 times the width it moves the uis transforms down. On
 * screens no taller than 1.75 times their width it narrows the viewport and makes both canvases
 * match height.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameAdaptation : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //适配相机
        float height = GetComponent<Camera>().orthographicSize * 1.92f;
        float whrate = Screen.width * 1.0f / Screen.height;
        // Example: size 5 gives height 9.6. A 0.75 width-to-height screen spans 14.4 units, so
        // nothing changes. At 0.4615 it spans 8.86 < 10.8, so height becomes 11.7 and the size
        // about 6.09.
        if (height * 2 * whrate < devWidth) {
            height = devWidth / (2 * whrate);
            GetComponent<Camera>().orthographicSize = height / 1.92f;
        }
        if (Mathf.Abs(Screen.height * 1.0f / Screen.width - 2.16f) < 0.01f) {
            for (int i = 0; i < uis.Length; i++) {
                uis[i].localPosition -= new Vector3(0, Screen.height * 0.017f, 0);
            }
        }
        InitCameraPos();
    }
    //根据屏幕长宽放置相机位置
    private float devWidth = 10.8f;        //基准屏幕宽度
    public Transform[] uis;
    private void InitCameraPos() {
        float height = (Screen.height * 1.0f / Screen.width);
        if(height > 1.75f) {
        } else {
            // bi is 1 at a 1.33 ratio and 0 at 1.76. At 1.33 the viewport keeps 73% of the width,
            // with 13.5% margins on each side.
            float bi = 1 - (height - 1.33f) / (1.76f - 1.33f);
            GetComponent<Camera>().rect = new Rect(0.135f*bi, 0, 1-0.135f*bi*2, 1);
            GameObject g = GameObject.Find("Canvas");
            if (g != null) {
                g.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            }
            GameObject gt = GameObject.Find("CanvasTop");
            if (gt != null) {
                gt.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            }
        }
    }
}
