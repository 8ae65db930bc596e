/*
 * Fades musicSource from silence to full volume over fadeTime seconds at start. StartFadeOut fades
 * it from its current level to silence and then stops it.
 */
using System.Collections;
using UnityEngine;

public class MenuMusicHandler : MonoBehaviour
{
    public AudioSource musicSource;
    public float fadeTime = 2f;

    void Start()
    {
        // Spustíme hudbu a pomalu zesílíme v Menu i Credits
        musicSource.volume = 0;
        musicSource.Play();
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        float timer = 0;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            // Volume grows linearly with elapsed time: with fadeTime 2, half a second in gives
            // 0.25.
            musicSource.volume = Mathf.Lerp(0, 1, timer / fadeTime);
            yield return null;
        }
        musicSource.volume = 1;
    }

    public void StartFadeOut()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        // Starting from the current volume lets a fade-out begin smoothly even if the fade-in
        // never reached 1.
        float startVolume = musicSource.volume;
        float timer = 0;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            musicSource.volume = Mathf.Lerp(startVolume, 0, timer / fadeTime);
            yield return null;
        }
        musicSource.volume = 0;
        musicSource.Stop();
    }
}
