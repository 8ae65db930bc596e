using UnityEngine;

public class PuzzleZoneTrigger : MonoBehaviour
{
    private CameraMovement camScript;

    void Start()
    {
        // Najde skript na kameře tím nejjistějším způsobem
        camScript = Camera.main.GetComponent<CameraMovement>();

        // Bezpecnostní hláška pro debug, pokud bys skript někdy přesunul
        if (camScript == null)
            Debug.LogError("Chyba: PuzzleZoneTrigger nenašel 'CameraMovement' na hlavní kameře!");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && camScript != null)
        {
            camScript.SetPuzzleZoom(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && camScript != null)
        {
            camScript.SetPuzzleZoom(false);
        }
    }
}
