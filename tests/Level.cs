using UnityEngine;

// A level's floor, and a player on it who walks by the axes, as the scenes hold them.
public abstract class Level : World
{
    protected static GameObject Floor() => Box(Make("Floor", new Vector3(0, -0.5f, 0)), new Vector3(100, 1, 100)).gameObject;

    protected static GameObject Walker(float x = 0)
    {
        var player = Make("Player", new Vector3(x, 1, 0), "Player");
        Add<PlayerMovement>(player, m => m.groundCheck = player.transform);
        return player;
    }

    protected static void Walk(float x, int frames)
    {
        Input.SetAxis("Horizontal", x);
        Run(frames);
        Input.SetAxis("Horizontal", 0);
    }

    protected static TwigPlayer Twigs(GameObject player) =>
        Add<TwigPlayer>(player, t => { for (int i = 0; i < 5; i++) t.twigs.Add(Make("Twig", new Vector3(i, 9, 9))); });
}
