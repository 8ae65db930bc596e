using UnityEngine;
using System.Collections.Generic;

public class ObjectFadeWhenObstructing : MonoBehaviour
{
    public Transform player;
    public LayerMask obstructionMask;
    public float fadeSpeed = 5f;
    public float transparentAlpha = 0.3f;

    private List<Renderer> fadedObjects = new List<Renderer>();
    private Dictionary<Renderer, Coroutine> fades = new Dictionary<Renderer, Coroutine>();

    void LateUpdate()
    {
        if (!player) return;

        Vector3 direction = player.position - transform.position;
        float distance = direction.magnitude;

        RaycastHit[] hits = Physics.RaycastAll(transform.position, direction, distance, obstructionMask);
        HashSet<Renderer> currentlyHit = new HashSet<Renderer>();

        // 1. Projdeme tělesa, která hráče zasahují (stromy)
        foreach (var hit in hits)
        {
            Renderer rend = hit.collider.GetComponent<Renderer>();
            if (rend != null)
            {
                currentlyHit.Add(rend);

                // Pokud ho ještě nemáme v průhledné listě, pustíme coroutinu na fade OUT
                if (!fadedObjects.Contains(rend))
                {
                    if (fades.TryGetValue(rend, out Coroutine fade)) StopCoroutine(fade);
                    fades[rend] = StartCoroutine(FadeObject(rend, transparentAlpha));
                }
            }
        }

        // 2. Kontrola těles, která už paprsek nezasahuje (hráč obešel strom)
        // Musíme iterovat odzadu, protože v průběhu cyklu můžeme objekty vymazávat z listu
        for (int i = fadedObjects.Count - 1; i >= 0; i--)
        {
            Renderer rend = fadedObjects[i];

            if (!currentlyHit.Contains(rend))
            {
                // Zastavíme běžící fade OUT a spustíme coroutinu na fade IN
                if (fades.TryGetValue(rend, out Coroutine fade)) StopCoroutine(fade);
                fades[rend] = StartCoroutine(FadeObject(rend, 1f));
                // Odstraníme objekt z listu
                fadedObjects.RemoveAt(i);
            }
        }
    }

    System.Collections.IEnumerator FadeObject(Renderer rend, float targetAlpha)
    {
        if (!fadedObjects.Contains(rend))
            fadedObjects.Add(rend);

        Material mat = rend.material;
        Color color = mat.color;

        while (Mathf.Abs(color.a - targetAlpha) > 0.01f)
        {
            color.a = Mathf.Lerp(color.a, targetAlpha, Time.deltaTime * fadeSpeed);
            mat.color = color;
            yield return null;
        }

        color.a = targetAlpha;
        mat.color = color;

        if (Mathf.Approximately(targetAlpha, 1f))
            fadedObjects.Remove(rend);
    }
}
