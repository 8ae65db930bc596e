/*
 * Returns to the scene named in menuSceneName when Escape is pressed or GoToMenu is called. It
 * first unlocks and shows the cursor so the menu can be used with the mouse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [Header("Nastavení")]
    [Tooltip("Sem napiš přesný název scény, kde máš hlavní menu")]
    public string menuSceneName = "MainMenu";

    void Update()
    {
        // ESC vrátí hráče do menu
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoToMenu();
        }
    }

    public void GoToMenu()
    {
        Debug.Log("Vracím se do menu...");

        // --- Odemknutí kurzoru ---
        Cursor.lockState = CursorLockMode.None; // Uvolnit myš
        Cursor.visible = true;                  // Zobrazit myš

        // Načtení hlavní scény
        SceneManager.LoadScene(menuSceneName);
    }
}
