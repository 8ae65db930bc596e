/*
 * Base scaffolding for the tests: it resets the host, seeds Random, steps frames through
 * Host.Frame and builds objects, colliders and components with optional setup.
 */
using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world, as a scene would, and plays the host's part.
public abstract class World
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the reset and seed 1 run before every test.
    /// </summary>
    protected World() { Host.Reset(); UnityEngine.Random.InitState(1); }

    /// <summary>
    /// With the default 0.02 s step, 50 frames make one simulated second.
    /// </summary>
    protected static void Run(int frames, float dt = 0.02f) { for (int i = 0; i < frames; i++) Host.Frame(dt); }

    protected static GameObject Make(string name, Vector3 position, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.position = position;
        return g;
    }

    protected static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
    {
        var c = g.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    protected static T Add<T>(GameObject g, Action<T> set = null) where T : Component
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    protected static void Hold(KeyCode key, bool held = true) => Input.SetKey(key, held);
}
