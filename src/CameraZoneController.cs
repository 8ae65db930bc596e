/*
 * Each frame, eases the camera toward the position, look target and field of view last given by
 * SetZone. Until both transforms are set, it leaves the camera untouched.
 */
using UnityEngine;

public class CameraZoneController : MonoBehaviour
{
    private Transform targetPosition;
    private Transform targetLookAt;
    
    [Header("Transition Settings")]
    public float transitionSpeed = 2f;
    public float lookSmooth = 5f;
    private float targetFOV = 60f;
    private Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (targetPosition == null || targetLookAt == null) return;

        // Smooth move and rotation
        transform.position = Vector3.Lerp(transform.position, targetPosition.position, Time.deltaTime * transitionSpeed);
        // The look direction is taken from the already-moved position. Because each lerp covers
        // only a fraction of the remaining distance, the camera eases in without ever landing
        // exactly.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetLookAt.position - transform.position), Time.deltaTime * lookSmooth);
        
        // Dynamické FOV
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, targetFOV, Time.deltaTime * transitionSpeed);
    }

    /// <summary>
    /// Replaces any earlier zone at once, and the transition continues from wherever the camera
    /// currently is.
    /// </summary>
    public void SetZone(Transform camPos, Transform lookTarget, float fov)
    {
        targetPosition = camPos;
        targetLookAt = lookTarget;
        targetFOV = fov;
    }
}
