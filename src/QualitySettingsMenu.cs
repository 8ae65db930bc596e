/*
 * Three toggle callbacks each set one fixed quality level when their toggle turns on and ignore
 * the off event, so within a toggle group only the newly selected toggle changes the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySettingsMenu : MonoBehaviour
{
    // Tuto funkci bude volat tlačítko LOW a nastaví úroveň kvality na 0 (nejnižší)
    public void SetLowQuality(bool isOn)
    {
        if (isOn)
        {
            // Indexes the project's quality level list, so what 0, 1 and 2 mean depends on that
            // list's order.
            QualitySettings.SetQualityLevel(0);
        }
    }

    // Tuto funkci bude volat tlačítko Medium a nastaví úroveň kvality na 1
    public void SetMediumQuality(bool isOn)
    {
        if (isOn)
        {
            QualitySettings.SetQualityLevel(1);
        }
    }

    // Tuto funkci bude volat tlačítko High a nastaví úroveň kvality na 2 (nejvyšší)
    public void SetHighQuality(bool isOn)
    {
        if (isOn)
        {
            QualitySettings.SetQualityLevel(2);
        }
    }
}
