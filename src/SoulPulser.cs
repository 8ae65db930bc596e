/*
 * Pulses the object's scale, an optional light's intensity and its material's alpha together from
 * one sine wave over Time.time. The scale and colour captured in Start serve as the base values.
 */
using UnityEngine;

public class SoulPulser : MonoBehaviour
{
    [Header("Nastavení")]
    public float pulseSpeed = 2f;
    public float minScale = 0.8f;
    public float maxScale = 1.2f;
    
    [Header("Světlo")]
    public Light soulLight;
    public float minIntensity = 1f;
    public float maxIntensity = 3f;

    private Vector3 initialScale;
    private Material mat;
    private Color baseColor;

    void Start()
    {
        initialScale = transform.localScale;
        
        // Získáme materiál pro změnu průhlednosti
        Renderer r = GetComponent<Renderer>();
        if (r != null)
        {
            // Reading material gives this renderer its own material instance, so the alpha changes
            // do not affect other objects.
            mat = r.material;
            if (mat.HasProperty("_Color")) baseColor = mat.color;
        }

        // Pokud není světlo přiřazeno, zkusíme ho najít v dětech
        if (soulLight == null) soulLight = GetComponentInChildren<Light>();
    }

    /// <summary>
    /// The sine is shifted into the 0–1 range; with pulseSpeed 2, a full cycle takes about 3.14
    /// seconds.
    /// </summary>
    void Update()
    {
        // Vypočet sinusové vlny pro pulzování
        float sine = (Mathf.Sin(Time.time * pulseSpeed) + 1f) / 2f;

        // Pulzování velikosti
        transform.localScale = initialScale * Mathf.Lerp(minScale, maxScale, sine);

        // Pulzování světla
        if (soulLight != null)
            soulLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, sine);

        // Mírné pulzování průhlednosti
        if (mat != null && mat.HasProperty("_Color"))
        {
            // The colour is rebuilt from baseColor every frame, so only alpha varies, between 0.3
            // and 0.8, and the changes never accumulate.
            Color c = baseColor;
            c.a = Mathf.Lerp(0.3f, 0.8f, sine);
            mat.color = c;
        }
    }
}
