/*
 * Copies the main camera's rotation onto this object after each frame's updates, so it always
 * faces the view.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    Camera mainCam;

    void Start()
    {
        mainCam = Camera.main;
    }

    void LateUpdate()
    {
        if (mainCam != null)
        {
            transform.rotation = mainCam.transform.rotation;
        }
    }
}
