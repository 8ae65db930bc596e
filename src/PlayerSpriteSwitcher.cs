/*
 * Shows the front or side sprite group depending on which of W, A, S and D are held. It swaps the
 * active GameObjects only when the view actually changes.
 */
using UnityEngine;

public class PlayerSpriteSwitcher : MonoBehaviour
{
    [Header("Sprite skupiny")]
    public GameObject sideSprites;
    public GameObject frontSprites;

    private bool isFrontView = false;

    void Update()
    {
        bool isLeftDown = Input.GetKey(KeyCode.A);
        bool isRightDown = Input.GetKey(KeyCode.D);
        bool isUpDown = Input.GetKey(KeyCode.W);
        bool isDownDown = Input.GetKey(KeyCode.S);

        // LOGIKA:
        // 1. Pokud mačkám Dopředu nebo Dozadu a NEMAČKÁM Doleva/Doprava
        if ((isUpDown || isDownDown) && !(isLeftDown || isRightDown))
        {
            if (!isFrontView) SwitchToFront();
        }
        // 2. V každém jiném případě (Mačkám Doleva, Doprava, nebo Diagonálně)
        else if (isLeftDown || isRightDown)
        {
            // A or D wins over W or S, so diagonals show the side view. With no key held, neither
            // branch runs and the last view stays.
            if (isFrontView) SwitchToSide();
        }

    }

    void SwitchToFront()
    {
        isFrontView = true;
        frontSprites.SetActive(true);
        sideSprites.SetActive(false);
    }

    void SwitchToSide()
    {
        isFrontView = false;
        frontSprites.SetActive(false);
        sideSprites.SetActive(true);
    }
}
