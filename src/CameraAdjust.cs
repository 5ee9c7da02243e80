/*
 * Fits the camera to a 750 by 1334 portrait design once in Start. On screens wider than that ratio
 * it narrows the viewport and centers it; otherwise the camera keeps the full screen.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAdjust : MonoBehaviour {

    private float DEV_WIDTH = 750;
    private float DEV_HEIGHT = 1334;
    public float screenHeight = 0;
    public float screenWidth = 0;
    private float scale;

    // Use this for initialization
    void Start()
    {
        scale = DEV_WIDTH / DEV_HEIGHT;
        UpdateCamera();
    }

    void UpdateCamera()
    {
        screenHeight = Screen.height;
        screenWidth = Screen.width;
        Rect rect = new Rect();
        Debug.Log("scale:  " + scale + "real:   " + screenWidth/screenHeight);
        if (screenWidth / screenHeight > scale)
        {
            rect.height = 1f;
            // Example: a 1536 by 2048 screen has a ratio of 0.75, which is above 0.5622. Width
            // becomes 2048 × 0.5622 / 1536 ≈ 0.75 and x ≈ 0.125, leaving equal bars on both sides.
            rect.width = (screenHeight * scale) / screenWidth;
            rect.y = 0f;
            rect.x = (1f - rect.width)/2;

        }
        else
        {
            rect.width = 1f;
            rect.height = 1f;
            rect.x = 0;
            rect.y = 0;

        }

        GetComponent<Camera>().rect = rect;
    }


}
