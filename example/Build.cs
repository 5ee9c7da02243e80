// Scene building for the example, the host's part: what a Unity scene file would hold. World objects are
// placed in world units; UI elements in canvas pixels under a canvas scaled 0.01, so that the pointer, the
// colliders and the UI rectangles agree (Screen 750 x 1334, camera orthographic size 6.67 at the origin).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    // A plain object, at a world position when it has no parent, else at a local one.
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Obj<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
        Obj(name, parent, x, y).AddComponent<T>();

    // A UI element at (x, y) pixels from its parent's centre, w x h pixels large.
    public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.localPosition = new Vector3(x, y, 0);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static T UI<T>(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100) where T : Component =>
        UI(name, parent, x, y, w, h).gameObject.AddComponent<T>();

    // A canvas covering the screen: 750 x 1334 pixels scaled to the camera's 7.5 x 13.34 units, at the
    // depth the scripts aim in.
    public static RectTransform Canvas(string name)
    {
        var rt = UI(name, null, 0, 0, 750, 1334);
        rt.localPosition = new Vector3(0, 0, 90);
        rt.localScale = Vector3.one * 0.01f;
        rt.gameObject.AddComponent<Canvas>();
        rt.gameObject.AddComponent<CanvasScaler>();
        rt.gameObject.AddComponent<GraphicRaycaster>();
        return rt;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var img = UI<Image>(name, parent, x, y, w, h);
        img.sprite = Art(name);
        return img;
    }

    // A label; it does not catch the pointer.
    public static Text Txt(string name, Transform parent, float x = 0, float y = 0, string text = "", float w = 200, float h = 50)
    {
        var t = UI<Text>(name, parent, x, y, w, h);
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    // A button (Image + Button) wired to a script method, as a scene's onClick list is.
    public static Button Btn(string name, Transform parent, float x = 0, float y = 0, UnityAction click = null, float w = 160, float h = 70)
    {
        var b = Img(name, parent, x, y, w, h).gameObject.AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    // A button that shows an object, as one wired to GameObject.SetActive(true).
    public static Button Opens(string name, Transform parent, float x, float y, GameObject target)
    {
        var b = Btn(name, parent, x, y);
        b.onClick.AddListener(() => target.SetActive(true));
        return b;
    }

    public static SpriteRenderer Sprite(GameObject go, string art = null)
    {
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Art(art ?? go.name);
        return sr;
    }

    // Art and sound are blank placeholders named after what they stand for.
    public static Sprite Art(string name) => new Sprite(name);
    public static AudioClip Sound(string name) => new AudioClip(name);

    public static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    public static T With<T>(T thing, Action<T> set) { set(thing); return thing; }
}
