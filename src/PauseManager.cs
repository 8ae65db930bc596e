/*
 * Toggles a pause menu with Escape, freezing time through Time.timeScale, freeing the cursor and
 * fading menu music in or out. Fades use unscaled time, so they keep running while timeScale is
 * zero. Each toggle stops any running fade before starting the next. QuitToMenu restores normal
 * time before loading scene index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class PauseManager : MonoBehaviour
{
    [Header("UI")]
    public GameObject pauseMenuPanel; 
    
    [Header("Audio")]
    public AudioSource menuMusicSource; 
    public float fadeDuration = 1.0f; 

    private bool isPaused = false;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused) ResumeGame();
            else PauseGame();
        }
    }

    public void PauseGame()
    {
        isPaused = true;
        pauseMenuPanel.SetActive(true);
        Time.timeScale = 0f; 
        
        // The cursor is unlocked on pause; ResumeGame does not lock it again.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        
        menuMusicSource.Play();
        
        StopAllCoroutines(); 
        StartCoroutine(FadeMusic(0f, 1f)); 
    }

    public void ResumeGame()
    {
        isPaused = false;
        pauseMenuPanel.SetActive(false);
        Time.timeScale = 1f;
        
        StopAllCoroutines(); 
        StartCoroutine(FadeMusic(1f, 0f)); 
    }

    IEnumerator FadeMusic(float startVol, float targetVol)
    {
        float timer = 0f;
        menuMusicSource.volume = startVol;

        while (timer < fadeDuration)
        {
            // Unscaled time keeps the fade running while timeScale is 0.
            timer += Time.unscaledDeltaTime; 
            menuMusicSource.volume = Mathf.Lerp(startVol, targetVol, timer / fadeDuration);
            yield return null;
        }

        menuMusicSource.volume = targetVol;

        // The source stops only after a fade-out finishes; PauseGame restarts playback before a
        // fade-in.
        if (targetVol == 0f)
        {
            menuMusicSource.Stop();
        }
    }

    public void QuitToMenu()
    {
        // timeScale persists across scene loads, so it is reset before loading the menu.
        Time.timeScale = 1f; 
SceneManager.LoadScene(0); 
    }
}
