/*
 * Level interaction tests on the Level floor cover picking up, holding, aiming and throwing items
 * with AdvancedInteractionSystem, thrown knives that stick in a redirector's wall or come back,
 * the key and door lock, and sliding a chest drawer with DrawerInteractableWASD. The Player, Item,
 * Door and Chest helpers build the scenes, and Press and Wheel feed one-step key and scroll input.
 * The asserts read back positions, layers, Rigidbody flags and played clips. Door and Chest return
 * with input still held, so the caller's own Run steps act on it.
 */
using UnityEngine;
using Xunit;

public class LevelTests : Level
{
    // The player as the level holds it: feet at the position, a head looking down ahead, a hand.
    static AdvancedInteractionSystem Player()
    {
        var player = Make("Player", Vector3.zero, "Player");
        // A centre of 1 puts the controller's middle one unit above the feet at the transform
        // position.
        Add<CharacterController>(player, c => c.center = Vector3.up);
        var head = Make("Head", new Vector3(0, 1.6f, 0));
        // Pitched 45 degrees from height 1.6, the head's forward reaches the floor 1.6 ahead.
        head.transform.rotation = Quaternion.Euler(45, 0, 0);
        var hand = Make("Hand", new Vector3(0.3f, 1.2f, 0.8f));
        head.transform.SetParent(player.transform);
        hand.transform.SetParent(player.transform);
        return Add<AdvancedInteractionSystem>(player, h => { h.playerCamera = head.transform; h.holdAnchor = hand.transform; h.pickupLayer = 1; });
    }

    static GameObject Item(Vector3 position, Vector3 size)
    {
        var item = Make("Item", position);
        Box(item, size);
        // Each item is a box collider of the given size with a dynamic Rigidbody.
        item.AddComponent<Rigidbody>();
        return item;
    }

    /// <summary>
    /// Press holds a key for exactly one step and then releases it.
    /// </summary>
    static void Press(KeyCode key) { Hold(key); Run(1); Hold(key, false); }

    /// <summary>
    /// Each click is one scroll of 1 followed by one step, so the throw tests can count clicks.
    /// </summary>
    static void Wheel(int clicks) { for (int i = 0; i < clicks; i++) { Input.Scroll(1); Run(1); } }

    [Fact]
    public void EPicksUpAFreeBodyInReachIntoTheHandAndDropsItBack()
    {
        Floor();
        var hands = Player();
        // The box starts 4 units up, so the first E press takes nothing. After 60 steps it has
        // fallen in front of the player and the second press takes it.
        var box = Item(new Vector3(0, 4, 0.8f), Vector3.one * 0.2f);
        var rb = box.GetComponent<Rigidbody>();
        Press(KeyCode.E);
        Run(60);
        Assert.False(hands.IsHoldingItem);

        Press(KeyCode.E);
        // Four steps in, the box is on its way, 0.2 to 0.8 from the hand. By step 15 it sits
        // exactly on the anchor: kinematic, gravity off, collider disabled, on layer 6.
        Run(4);
        Assert.InRange(Vector3.Distance(hands.holdAnchor.position, box.transform.position), 0.2f, 0.8f);
        Run(11);
        Assert.True(rb.isKinematic && !rb.useGravity && !box.GetComponent<Collider>().enabled);
        Assert.Equal(6, box.layer);
        Assert.Equal(hands.holdAnchor.position, box.transform.position);

        Run(15);
        // Dropping restores layer 0, and the box lands at (0.3, 0.1, 0.8): under the hand, resting
        // with half of its 0.2 size above the floor at y 0.
        Press(KeyCode.E);
        Run(60);
        Assert.False(hands.IsHoldingItem);
        Assert.Equal(0, box.layer);
        Assert.Equal(new Vector3(0.3f, 0.1f, 0.8f), box.transform.position);
    }

    [Fact]
    public void MouseYAimsWithinItsLimitsAndWheelClicksThrowWithTheirForce()
    {
        Floor();
        var hands = Player();
        var whoosh = new AudioClip();
        hands.axisToUse = AdvancedInteractionSystem.ThrowAxis.RightX;
        hands.throwAudioSource = Add<AudioSource>(hands.gameObject);
        hands.throwSound = whoosh;
        var box = Item(new Vector3(0, 0.1f, 0.8f), Vector3.one * 0.2f);
        Press(KeyCode.E);
        Run(15);
        // Mouse Y at 5 for one step raises the aim height to 0.7, and a value of 100 stops at the
        // upper limit 2.
        Input.SetAxis("Mouse Y", 5);
        Run(1);
        Assert.Equal(0.7f, hands.currentAimHeight, 4);
        Input.SetAxis("Mouse Y", 100);
        Run(1);
        Input.SetAxis("Mouse Y", 0);
        Assert.Equal(2f, hands.currentAimHeight);

        // Three wheel clicks set the throw. The item is still held five steps later and leaves
        // within ten more at x speed 8/√2, about 5.657, with the whoosh played.
        Wheel(3);
        Run(5);
        Assert.True(hands.IsHoldingItem);
        Run(10);
        Assert.False(hands.IsHoldingItem);
        Assert.Equal(8f / Mathf.Sqrt(2), box.GetComponent<Rigidbody>().linearVelocity.x, 3);
        Assert.Contains(whoosh, hands.throwAudioSource.played);
    }

    [Fact]
    public void AThrownKnifeSticksInAFreeRedirectorAndOneThatHitsAWallComesBack()
    {
        Floor();
        Player();
        var stick = new AudioClip();
        GameObject Knife(Vector3 position)
        {
            var knife = Item(position, new Vector3(0.1f, 0.1f, 0.3f));
            Add<KnifeProjectile>(knife, k => { k.stickSound = stick; k.redirectorLayer = 1; });
            return knife;
        }
        // The first knife lies within reach. The second, further out, is taken only after the
        // first is gone.
        var first = Knife(new Vector3(0, 0.05f, 0.8f));
        var second = Knife(new Vector3(0.3f, 0.05f, 1));
        var wall = Make("Wall", new Vector3(0, 1.5f, 7));
        var anchor = Make("Lock", new Vector3(2, 1.5f, 6.5f));
        anchor.transform.SetParent(wall.transform);
        var redirector = Make("Redirector", new Vector3(0, 1.5f, 4));
        var trigger = Box(redirector, new Vector3(2, 2, 0.5f), true);
        Box(redirector, new Vector3(2, 2, 0.5f), true).center = Vector3.forward; // stays live behind the first
        // The redirector names the wall and its anchor at (2, 1.5, 6.5) and sends knives along +x.
        var info = Add<RedirectorInfo>(redirector, r => { r.targetWall = Box(wall, new Vector3(6, 3, 0.5f)); r.wallAnchor = anchor.transform; r.targetDirection = Vector3.right; });

        Press(KeyCode.E);
        Run(15);
        Wheel(5);
        Run(40);
        // The first knife ends parented to the anchor at (1.9, 1.5, 6.5), 0.1 short of it along x,
        // and kinematic. The redirector is marked occupied, its first trigger is off, the stick
        // clip has played, and KnifeProjectile is removed.
        Assert.Equal(anchor.transform, first.transform.parent);
        Assert.Equal(new Vector3(1.9f, 1.5f, 6.5f), first.transform.position);
        Assert.True(first.GetComponent<Rigidbody>().isKinematic && info.isOccupied && !trigger.enabled);
        Assert.Contains(stick, first.GetComponent<AudioSource>().played);
        Assert.Null(first.GetComponent<KnifeProjectile>());

        Press(KeyCode.E);
        Run(15);
        Wheel(5);
        Run(40);
        // With the redirector occupied, the second knife flies past z 6 to the wall and later
        // returns exactly to where it started.
        Assert.True(second.transform.position.z > 6);
        Run(100);
        Assert.Equal(new Vector3(0.3f, 0.05f, 1), second.transform.position);
    }

    // A locked door with a trigger in front of it; the player has picked up the key and walks in.
    static (GameObject key, DoorLockSystem lockSystem) Door(string keyID, float holeHeight)
    {
        Floor();
        var hands = Player();
        // PlayerMovement goes on the same object, given the player itself as ground check and the
        // interaction system.
        Add<PlayerMovement>(hands.gameObject, m => { m.groundCheck = hands.transform; m.interactionSystem = hands; });
        var key = Item(new Vector3(0, 0.05f, 0.8f), new Vector3(0.1f, 0.1f, 0.3f));
        Add<KeyItem>(key, k => k.keyID = keyID);
        var door = Make("Door", new Vector3(0, 1.5f, 4.5f));
        Box(door, new Vector3(2, 3, 0.5f));
        // The keyhole sits at holeHeight on the door's player side. Height 2 is the case the tests
        // expect to be out of reach.
        var hole = Make("Keyhole", new Vector3(0.5f, holeHeight, 4.2f));
        hole.transform.SetParent(door.transform);
        var lockSystem = Add<DoorLockSystem>(Make("Lock", new Vector3(0, 1, 3.5f)), l =>
        {
            Box(l.gameObject, new Vector3(3, 2, 1), true);
            l.keyHolePosition = hole.transform;
            l.doorRigidbody = Add<Rigidbody>(door);
            l.fogTriggerToDisable = Make("Fog", new Vector3(0, 1.5f, 8));
            l.lightToDisable = Make("Light", new Vector3(0, 3, 8));
            l.unlockSound = new AudioClip();
        });
        // E takes the key, and Vertical 1 stays held so the player walks into the lock trigger
        // during the caller's steps.
        Press(KeyCode.E);
        Run(15);
        Input.SetAxis("Vertical", 1);
        return (key, lockSystem);
    }

    [Fact]
    public void TheMatchingKeyCarriedIntoTheLockTurnsInTheKeyholeFreesTheDoorThenFogAndLightGoOff()
    {
        var (key, lockSystem) = Door("Gold", 1);
        Rigidbody door = lockSystem.doorRigidbody;
        // The loop steps until the door turns dynamic and gives up after 300 steps, so a failure
        // ends at the assert rather than running on.
        for (int i = 0; i < 300 && door.isKinematic; i++) Run(1);
        Assert.False(door.isKinematic);
        Assert.True(lockSystem.fogTriggerToDisable.activeSelf);
        // The unlocked door gets mass 50 and damping 2. The key is parented to the keyhole, sits
        // on it turned 90 degrees about z, and the unlock clip plays. Fog goes off 30 steps later
        // and the light 30 after that.
        Assert.Equal((50f, 2f), (door.mass, door.linearDamping));
        Assert.Equal(lockSystem.keyHolePosition, key.transform.parent);
        Assert.Equal(lockSystem.keyHolePosition.position, key.transform.position);
        Assert.Equal(90f, key.transform.localRotation.eulerAngles.z, 3);
        Assert.Contains(lockSystem.unlockSound, lockSystem.GetComponent<AudioSource>().played);
        Run(30);
        Assert.False(lockSystem.fogTriggerToDisable.activeSelf);
        Assert.True(lockSystem.lightToDisable.activeSelf);
        Run(30);
        Assert.False(lockSystem.lightToDisable.activeSelf);
    }

    [Theory]
    [InlineData("Silver", 1f)]
    [InlineData("Gold", 2f)]
    public void AWrongKeyOrAKeyholeTooHighAboveThePlayerLeavesTheDoorLocked(string keyID, float holeHeight)
    {
        var (key, lockSystem) = Door(keyID, holeHeight);
        Run(150);
        // The lock trigger at z 3.5 is 1 deep and spans 3 to 4, so a player at 3.75 has reached
        // it. The key still in the Hand shows it was never taken.
        Assert.Equal(3.75f, key.transform.parent.parent.position.z, 2); // the player is in the trigger, at the door
        Assert.Equal("Hand", key.transform.parent.name);
        Assert.True(lockSystem.doorRigidbody.isKinematic && lockSystem.fogTriggerToDisable.activeSelf);
    }

    // A tall chest whose bottom drawer slides out toward the player, who stands at playerAt.
    static DrawerInteractableWASD Chest(Vector3 playerAt, DrawerInteractableWASD below = null)
    {
        Floor();
        // Here the player has only a CharacterController, so any movement comes from the drawer.
        Add<CharacterController>(Make("Player", playerAt, "Player"), c => c.center = Vector3.up);
        var chest = Make("Chest", new Vector3(0, 1.5f, 3));
        Box(chest, new Vector3(1, 3, 1));
        // The drawer is the bottom half unit of the 3-tall chest, centred at z 2, and slides
        // toward -z.
        var drawer = Make("Drawer", new Vector3(0, 0.25f, 2));
        Box(drawer, new Vector3(1, 0.5f, 1));
        drawer.transform.SetParent(chest.transform);
        var wasd = Add<DrawerInteractableWASD>(chest, d =>
        {
            d.slidingPart = drawer.transform;
            d.slideDirection = -Vector3.forward;
            d.groundLayer = 1;
            d.playerHoldOffset = 1.5f;
            d.requiredPreviousDrawer = below;
        });
        // After one step, E is held and Vertical -1 pulls the drawer. The caller decides when to
        // let go.
        Run(1);
        Hold(KeyCode.E);
        Input.SetAxis("Vertical", -1);
        return wasd;
    }

    [Fact]
    public void EGrabsTheDrawerInViewTheAxisSlidesItOutPullingThePlayerAndReleasingELetsGo()
    {
        var drawer = Chest(new Vector3(0, 0, -1));
        Run(80);
        // Fully out, the drawer centre has slid 0.5 to z 1.5. The player, starting at -1, ends at
        // z 0, which is the hold offset 1.5 in front of it.
        Assert.Equal(1f, drawer.CurrentPercent);
        Assert.Equal(1.5f, drawer.slidingPart.position.z, 3);
        Assert.Equal(0f, GameObject.FindGameObjectWithTag("Player").transform.position.z, 2);

        // With E released, Vertical 1 no longer moves the drawer, so it stays fully open.
        Hold(KeyCode.E, false);
        Input.SetAxis("Vertical", 1);
        Run(10);
        Assert.Equal(1f, drawer.CurrentPercent);
    }

    [Theory]
    [InlineData(0f, -1f, true)]
    [InlineData(0.5f, 2f, false)]
    public void TheDrawerIsNotGrabbedWhileTheOneBelowIsClosedOrThePlayerStandsOnIt(float y, float z, bool closedBelow)
    {
        // The lower drawer is a separate DrawerInteractableWASD at x 5 that is never opened.
        var below = closedBelow ? Add<DrawerInteractableWASD>(Box(Make("Below", new Vector3(5, 0.5f, 3)), Vector3.one).gameObject) : null;
        var drawer = Chest(new Vector3(0, y, z), below);
        Run(20);
        Hold(KeyCode.E, false);
        Run(1);
        // Twenty steps with E and the axis held leave the drawer at 0 percent in both cases.
        Assert.Equal(0f, drawer.CurrentPercent);
    }
}
