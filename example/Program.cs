// The host's part for one level: builds it in code with the scripts of src/, as a scene would, and
// plays typed keys through the stand-in's Input and frame loop. Start: dotnet run --project example
using System;
using UnityEngine;
using UnityEngine.UI;

static class Example
{
    static GameObject Make(string name, Vector3 position, string tag = "Untagged", GameObject parent = null)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = position;
        if (parent) g.transform.SetParent(parent.transform);
        return g;
    }

    static void Box(GameObject g, Vector3 size, bool trigger = false)
    {
        var c = g.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
    }

    static void Main()
    {
        Box(Make("Ground", new Vector3(0, -0.5f, 0), "Ground"), new Vector3(40, 1, 40));

        var player = Make("Player", new Vector3(0, 1, 0), "Player");
        var walk = player.AddComponent<PlayerMovement>(); // brings its CharacterController
        var hands = player.AddComponent<AdvancedInteractionSystem>();
        walk.groundCheck = Make("GroundCheck", Vector3.zero, parent: player).transform;
        walk.groundMask = 1;
        walk.interactionSystem = hands;
        hands.holdAnchor = Make("HoldAnchor", new Vector3(0, 1.5f, 0.8f), parent: player).transform;
        hands.playerCamera = player.transform;
        hands.pickupLayer = 1;
        var body = player.AddComponent<TwigPlayer>();
        for (int i = 0; i < 3; i++)
        {
            var twig = Make("Twig" + i, new Vector3(0.7f, 0.6f + 0.4f * i, 0), parent: player);
            twig.transform.localScale = Vector3.one * 0.2f;
            body.twigs.Add(twig);
        }
        var ui = Make("DamageOverlay", Vector3.zero);
        var overlay = ui.AddComponent<Image>();
        overlay.color = new Color(1, 0, 0, 0);
        body.uiFeedback = ui.AddComponent<DamageFeedback>();
        body.uiFeedback.damageOverlay = overlay;

        var cam = Make("Main Camera", new Vector3(0, 6, -10), "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraMovement>().player = player.transform;

        var key = Make("GoldKey", new Vector3(4, 0.25f, 0));
        key.AddComponent<KeyItem>();
        key.AddComponent<Rigidbody>();
        Box(key, Vector3.one * 0.5f);

        var door = Make("Door", new Vector3(10, 1.5f, 0));
        Box(door, new Vector3(0.5f, 3, 3));
        var doorBody = door.AddComponent<Rigidbody>();
        var fog = Make("FogBox", new Vector3(13, 1.5f, 0));
        Box(fog, new Vector3(5, 3, 3), true);
        var light = Make("RoomLight", new Vector3(13, 3, 0));
        light.AddComponent<Light>();
        var doorLock = Make("DoorLock", new Vector3(9, 1, 0));
        Box(doorLock, new Vector3(2, 2, 3), true);
        var locking = doorLock.AddComponent<DoorLockSystem>();
        locking.keyHolePosition = Make("Keyhole", new Vector3(9.7f, 1.2f, 0), parent: doorLock).transform;
        locking.doorRigidbody = doorBody;
        locking.fogTriggerToDisable = fog;
        locking.lightToDisable = light;

        var dark = Make("Darkness", new Vector3(-12, 1, 0));
        Box(dark, new Vector3(10, 2, 4), true);
        var zone = dark.AddComponent<DarknessZone>();

        Console.WriteLine("Type a key and how many frames to hold it: d 30, a, w, s, e, space, wheel 3, quit.");
        float alpha = 0;
        int hits = 0;
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Action<bool> press = words[0] switch
            {
                "d" => on => Input.SetAxis("Horizontal", on ? 1 : 0),
                "a" => on => Input.SetAxis("Horizontal", on ? -1 : 0),
                "w" => on => Input.SetAxis("Vertical", on ? 1 : 0),
                "s" => on => Input.SetAxis("Vertical", on ? -1 : 0),
                "e" => on => Input.SetKey(KeyCode.E, on),
                "space" => on => Input.SetButton("Jump", on),
                "wheel" => on => { if (on) Input.Scroll(1); },
                _ => null,
            };
            int frames = 1;
            if (press == null || words.Length > 2 || words.Length == 2 && !int.TryParse(words[1], out frames) || frames < 1)
            {
                Console.WriteLine($"Unknown: '{line.Trim()}'. Type d 30, a, w, s, e, space, wheel 3 or quit.");
                continue;
            }
            // A tap is held for one frame, then let go for at least one, so that the next tap is new.
            bool tap = words[0] == "e" || words[0] == "space";
            for (int i = 0; i < (tap ? Math.Max(frames, 2) : frames); i++)
            {
                press(!tap || i == 0);
                Host.Frame();
                // Health is private: each flash of the damage overlay is one hit of the zone's damage.
                if (overlay.color.a > alpha) hits++;
                alpha = overlay.color.a;
            }
            press(false);
            var held = hands.GetHeldObject();
            Console.WriteLine($"player {player.transform.position}, holds {(held ? held.name : "nothing")}, health {body.maxHealth - hits * zone.damageAmount} ({body.twigs.Count} twigs), door {(doorBody.isKinematic ? "locked" : "unlocked")}");
        }
    }
}
