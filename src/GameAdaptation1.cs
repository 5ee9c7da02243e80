/*
 * Adapts the UI and camera viewport to the screen shape once in Start and keeps the device awake;
 * orthographic size is left as it is. On screens 2.16 times taller than wide, each uis transform
 * moves down by 1.7% of the screen height in pixels. On screens no taller than 1.75 times their
 * width, the viewport is narrowed symmetrically and Canvas and CanvasTop switch their scalers to
 * match height.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameAdaptation1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //适配相机
        if (Mathf.Abs(Screen.height * 1.0f / Screen.width - 2.16f) < 0.01f) {
            for (int i = 0; i < uis.Length; i++) {
                // Example: 1080 by 2340 has a ratio of 2.1667, within 0.01 of 2.16, so each
                // transform moves down 39.78 in local position.
                uis[i].localPosition -= new Vector3(0, Screen.height * 0.017f, 0);
            }
        }
        InitCameraPos();
    }
    //根据屏幕长宽放置相机位置
    public Transform[] uis;
    private void InitCameraPos() {
        float height = (Screen.height * 1.0f / Screen.width);
        if(height > 1.75f) {
        } else {
            float bi = 1 - (height - 1.33f) / (1.76f - 1.33f);
            // At a 1.5 ratio, bi ≈ 0.605, giving viewport x ≈ 0.082 and width ≈ 0.837.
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
