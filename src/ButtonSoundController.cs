/*
 * Plays a one-shot click or hover clip through a shared AudioSource when the pointer clicks or
 * enters this UI object. It stays silent when a Button or Toggle on the same object is not
 * interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSoundController : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    [Header("Nastavení")]
    public AudioSource audioSource;  // Přetáhni sem node AudioSource

    [Header("Zvuky")]
    public AudioClip clickSound;     // Zvuk stisku
    public AudioClip hoverSound;     // Zvuk najetí (šustění listí)

    // Když se klikne myší
    public void OnPointerClick(PointerEventData eventData)
    {
        // Zkusíme najít komponenty Button nebo Toggle
        Button b = GetComponent<Button>();
        // An object with neither component always plays; either component that is not interactable
        // mutes the sound.
        Toggle t = GetComponent<Toggle>();

        // Kontrola: Pokud je objekt Button A není interaktivní?
        if (b != null && !b.interactable) return;

        // Kontrola: Pokud je objekt Toggle A není interaktivní?
        if (t != null && !t.interactable) return;

        // Pokud projde kontrolou, hraj zvuk
        PlaySound(clickSound);
    }

    // Když na tlačítko najedeš myší
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Zkusíme najít komponenty Button nebo Toggle
        Button b = GetComponent<Button>();
        Toggle t = GetComponent<Toggle>();

        // Kontrola: Pokud je objekt Button A není interaktivní?
        if (b != null && !b.interactable) return;

        // Kontrola: Pokud je objekt Toggle A není interaktivní?
        if (t != null && !t.interactable) return;

        // Uses the same interactable checks as clicks, so disabled controls give no hover feedback
        // either.
        PlaySound(hoverSound);
    }

    void PlaySound(AudioClip clip)
    {
        if (clip != null && audioSource != null)
        {
            // PlayOneShot lets a click overlap a hover sound that is still playing instead of
            // cutting it off.
            audioSource.PlayOneShot(clip);
        }
    }
}
