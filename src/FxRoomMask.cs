// The dark cover over an unvisited room: MaskFadeOut slides it by direction while fading it out, then hides it.
using System.Collections;
using UnityEngine;

public class FxRoomMask : MonoBehaviour
{
    public float fadeTime = 0.5f;

    public IEnumerator MaskFadeOut(Vector2 direction)
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        Vector3 start = transform.position;
        float time = 0f;
        while (time < fadeTime)
        {
            time += Time.deltaTime;
            float progress = Mathf.Clamp01(time / fadeTime);
            transform.position = start + (Vector3)(direction * progress);
            foreach (SpriteRenderer spriteRenderer in renderers)
            {
                Color color = spriteRenderer.color;
                color.a = 1f - progress;
                spriteRenderer.color = color;
            }
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
