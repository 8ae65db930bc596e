/*
 * Flash sets the overlay alpha to 0.6. Update then eases it back toward zero by a
 * flashSpeed-scaled fraction each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageFeedback : MonoBehaviour
{
    public Image damageOverlay;
    public float flashSpeed = 2f;

    public void Flash()
    {
        Color c = damageOverlay.color;
        c.a = 0.6f; // Max alpha při zásahu
        damageOverlay.color = c;
    }

    void Update()
    {
        // Alpha only approaches zero, so easing continues while it stays above it.
        if (damageOverlay.color.a > 0)
        {
            Color c = damageOverlay.color;
            c.a = Mathf.Lerp(c.a, 0, Time.deltaTime * flashSpeed);
            damageOverlay.color = c;
        }
    }
}
