/*
 * Shrinks and fades the sprite renderer over and over for as long as the coroutine runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FivePs : MonoBehaviour
{
    SpriteRenderer sprite;
    private void OnEnable()
    {
        StartCoroutine(ChangeSize());
    }
    IEnumerator ChangeSize()
    {
        sprite = GetComponent<SpriteRenderer>();
        Color color = sprite.color;
        while (true)
        {
            // A Lerp with a factor of Time.deltaTime covers only a fraction of the remaining gap
            // each frame, so the size and alpha ease toward zero and never reach it exactly.
            sprite.size = Vector2.Lerp(sprite.size, Vector2.zero, Time.deltaTime * 1);
            sprite.color = Color.Lerp(sprite.color, new Color(color.r, color.g, color.b, 0), Time.deltaTime * 1);

            // When the size comes within 0.2 of zero, the pulse restarts at size 1.1 with the
            // colour that was captured when the coroutine began.
            if (Vector2.Distance(sprite.size, Vector2.zero) < 0.2f)
            {
                sprite.size = Vector2.one * 1.1f;
                sprite.color = color;
            }
            yield return null;
        }
    }
}
