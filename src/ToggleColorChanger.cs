/*
 * Keeps a Graphic's color in step with a Toggle: onColor when on and offColor when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleColorChanger : MonoBehaviour
{
    [Header("Nastavení")]
    public Toggle myToggle;       // Sem přetáhni svůj Toggle objekt
    public Graphic targetGraphic; // Sem přetáhni Background (Image) nebo Text

    [Header("Barvy")]
    public Color onColor = new Color(1f, 0.5f, 0f); // Oranžová (když je zapnuto)
    public Color offColor = Color.white;            // Bílá (když je vypnuto)

    /// <summary>
    /// Applies the current state once, then subscribes, so later clicks and code changes to isOn
    /// recolor the graphic; myToggle must be assigned or Start throws.
    /// </summary>
    void Start()
    {
        // 1. Nastavíme barvu hned při startu (aby to nebylo vždy bílé)
        UpdateColor(myToggle.isOn);

        // 2. Řekneme Toggle, ať po kliknutí zavolá naši funkci
        myToggle.onValueChanged.AddListener(UpdateColor);
    }

    // Tato funkce se spustí automaticky
    public void UpdateColor(bool isOn)
    {
        // A missing targetGraphic is skipped, so the toggle still works without any recoloring.
        if (targetGraphic != null)
        {
            // Pokud je isOn true -> dej oranžovou, jinak bílou
            targetGraphic.color = isOn ? onColor : offColor;
        }
    }
}
