using UnityEngine;

public class RedirectorInfo : MonoBehaviour
{
    [Header("DŮLEŽITÉ: Přetáhni sem zeď!")]
    public Collider targetWall;
    public Transform wallAnchor; 

    [Header("Nastavení")]
    public Vector3 targetDirection = Vector3.forward; 
    
    [HideInInspector] 
    public bool isOccupied = false; // Pokud se použije, tohle se stane TRUE

    void OnDrawGizmos()
    {
        // Je-li použitý (isOccupied), ukáže se v editoru červeně. Je-li prázdný, je zeleně.
        Gizmos.color = isOccupied ? Color.red : new Color(0, 1, 0, 0.3f); 
        
        Gizmos.DrawCube(transform.position, transform.localScale);

        Gizmos.color = Color.cyan;
        Gizmos.DrawRay(transform.position, targetDirection.normalized * 1f);
    }
}
