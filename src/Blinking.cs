/*
 * Flashes a sprite by toggling its renderer every blinkingSpeed seconds until blinkingDuration
 * seconds have passed, then restores the renderer's earlier visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blinking : MonoBehaviour
{
    public float blinkingDuration = 2;
    public float blinkingSpeed = 0.3f;
    public SpriteRenderer sRenderer;
    private float currentTime;

    public void StartBlinking()
    {
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        // The toggle count can be odd (about 7 for 2 s at 0.3 s), so the saved state is what makes
        // the renderer end as it started.
        bool originalState = sRenderer.enabled;
        currentTime = Time.time;
        while (currentTime + blinkingDuration > Time.time)
        {
            sRenderer.enabled = !sRenderer.enabled;
            yield return new WaitForSeconds(blinkingSpeed);
        }
        sRenderer.enabled = originalState;
    }
}
