/*
 * Sits on the tutorial overlay. Each frame the overlay's highlight takes the world position and
 * size of _target, the RectTransform the current tutorial points at.
 */
using UnityEngine;

public class Guide : MonoBehaviour
{
    public RectTransform highlight; // the hole in the overlay

    [HideInInspector]
    public RectTransform _target;

    private static Guide instance;
    public static Guide Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (_target == null || highlight.lossyScale.x == 0 || highlight.lossyScale.y == 0)
        {
            return;
        }
        highlight.position = _target.position;
        // Same world size as the target, whatever the two scales are.
        highlight.sizeDelta = new Vector2(
            _target.sizeDelta.x * _target.lossyScale.x / highlight.lossyScale.x,
            _target.sizeDelta.y * _target.lossyScale.y / highlight.lossyScale.y);
    }
}
