/*
 * Cycles a renderer's main texture through the frames array at frameRate frames per second,
 * wrapping to the first frame after the last.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour
{
    public Texture[] frames; 
    public float frameRate = 24f; 
    private Renderer rend;
    private int index = 0;
    private float timer;

    void Start()
    {
        rend = GetComponent<Renderer>(); 
    }

    void Update()
    {
        if (frames.Length == 0) return;

        timer += Time.deltaTime;

        if (timer >= 1f / frameRate)
        {
            // Subtracting one period keeps the leftover time; at 24 fps a frame lasts about 0.0417
            // s, and at most one frame advances per Update.
            timer -= 1f / frameRate;
            index = (index + 1) % frames.Length;
            
            rend.material.mainTexture = frames[index];
        }
    }
}
