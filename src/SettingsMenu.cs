/*
 * UI callbacks that apply settings immediately: global audio volume, quality level by index, and
 * fullscreen mode; nothing is saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    // Funkce pro hlasitost
    public void SetVolume(float volume)
    {
        // Scales all game audio, from 0 (silent) to 1 (full).
        AudioListener.volume = volume;
    }

    // Funkce pro kvalitu grafiky
    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
    }

    // Funkce pro fullscreen
    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }
}
