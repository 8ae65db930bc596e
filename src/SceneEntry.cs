using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SceneEntry : MonoBehaviour
{
    [Header("UI & Efekty")]
    public CanvasGroup fadePanel;
    public float fadeDuration = 1.5f;

    [Header("Kamera & Komponenty")]
    public Animator cameraAnimator;
    public CageCamera cageCameraScript;

    void Start()
    {
        // 1. Vypneme skripty na kameře, aby nerušily Animator
        if (cageCameraScript != null) cageCameraScript.enabled = false;

        StartCoroutine(IntroSequence());
    }

    IEnumerator IntroSequence()
    {
        // 2. Fade Out (Postupné zesvětlování panelu)
        fadePanel.alpha = 1f;
        float timer = 0f;

        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            fadePanel.alpha = 1f - (timer / fadeDuration);
            yield return null;
        }
        fadePanel.alpha = 0f;
        fadePanel.blocksRaycasts = false;

        // 3. Vypnutí Animatoru (aby nehýbal kamerou)
        if (cameraAnimator != null) cameraAnimator.enabled = false;

        // 4. Zapnutí falešné kamery (Aktivace skriptu pro "Nalepení" na klec)
        if (cageCameraScript != null)
        {
            cageCameraScript.StartFollowing();
        }
    }
}
