/*
 * Drives the main menu through an Animator on the camera. PlayGame triggers a camera animation and
 * fades a CanvasGroup to black over transitionTime before loading the next scene in build order.
 * The settings methods switch an Animator bool, and QuitGame exits the application.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public Animator cameraAnimator;

    public CanvasGroup fadePanel;    // Sem přetáhni ten černý Panel
    public float transitionTime = 2f; // Jak dlouho trvá přechod (v sekundách)

    public void PlayGame()
    {
        StartCoroutine(StartSequence());
    }

    IEnumerator StartSequence()
    {
        // 1. Spustíme animaci kamery (Fly Through)
        cameraAnimator.SetTrigger("StartGame");

        // 2. Plynule zobrazujeme černý panel
        float elapsedTime = 0f;
        // Alpha rises linearly with elapsed time; with transitionTime 2, it is 0.5 after one
        // second.
        while (elapsedTime < transitionTime)
        {
            elapsedTime += Time.deltaTime;
            // Plynule nastavujeme neprůhlednost od 0 do 1
            fadePanel.alpha = elapsedTime / transitionTime;
            yield return null;
        }

        // 3. Teď když je obraz černý, načteme novou scénu
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void OpenSettings()
    {
        cameraAnimator.SetBool("ShowSettings", true);
    }

    public void CloseSettings()
    {
        cameraAnimator.SetBool("ShowSettings", false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
