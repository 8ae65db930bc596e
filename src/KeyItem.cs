/*
 * Holds the ID string that DoorLockSystem compares with its requiredKeyID.
 */
using UnityEngine;

public class KeyItem : MonoBehaviour
{
    public string keyID = "Gold";
}
