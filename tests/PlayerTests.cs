/*
 * Drives player-side components through the frame loop and checks transforms, animator flags,
 * played clips and render settings. It covers sprite switching on key input, and walking, capped
 * falling, carrying, sprinting, jumping and riding a platform with PlayerMovement. It also covers
 * parenting by trigger or controller hit, a cage floor that carries the player, footsteps, and
 * darkness zones that hurt and darken the view. Expected positions come from fixed frame counts at
 * 0.02 s each.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : Level
{
    [Fact]
    public void SpritesFaceFrontForWOrSAndSideForAOrD()
    {
        var player = Make("Player", Vector3.zero);
        var side = Make("Side", Vector3.zero);
        var front = Make("Front", Vector3.zero);
        front.SetActive(false);
        // Front starts inactive and side active, so any change must come from the switcher.
        Add<PlayerSpriteSwitcher>(player, s => { s.sideSprites = side; s.frontSprites = front; });

        Hold(KeyCode.W);
        Run(2);
        Assert.True(front.activeSelf);
        Assert.False(side.activeSelf);

        // W is still held, so in this case D wins over W and the side sprites show.
        Hold(KeyCode.D);
        Run(1);
        Assert.True(side.activeSelf);
        Assert.False(front.activeSelf);
    }

    [Fact]
    public void WalkingFallsCappedTurnsGoesHalfSpeedHoldingSprintsJumpsAndRidesAPlatform()
    {
        var floor = Floor();
        // The MovingPlatform tag is what lets the later floor moves carry the player.
        floor.tag = "MovingPlatform";
        var player = Walker();
        player.transform.position = new Vector3(0, 5, 0);
        var anim = Add<Animator>(player);
        var move = player.GetComponent<PlayerMovement>();
        // Capping the fall speed at 3 means that after 50 frames (1 s) from y 5 the player is only
        // down to 2.43.
        move.terminalVelocity = -3;
        move.interactionSystem = Add<AdvancedInteractionSystem>(player, a => { a.playerCamera = a.holdAnchor = player.transform; a.pickupLayer = 1; });
        // The stone sits 1.5 ahead of the player on layer 0, in reach of the pickup done with E
        // below.
        Add<Rigidbody>(Box(Make("Stone", new Vector3(0, 0.25f, 1.5f)), Vector3.one * 0.5f).gameObject);
        Run(50);
        Assert.Equal(2.43f, player.transform.position.y, 2);
        Run(50);
        Hold(KeyCode.E);
        Run(1);
        // Carrying the stone, 50 frames (1 s) of walking moves the player 2.5 along x.
        Walk(1, 50);
        Assert.Equal(2.5f, player.transform.position.x, 2);
        // Moving along +x turns the player to a yaw of 90 degrees.
        Assert.Equal(90f, player.transform.rotation.eulerAngles.y, 0);
        Assert.True(anim.GetBool("isWalking") && anim.GetBool("isGrounded") && !anim.GetBool("isRunning"));
        Hold(KeyCode.LeftShift);
        Walk(1, 50);
        // With Shift the next second adds 5 more units, for x 7.5.
        Assert.Equal(7.5f, player.transform.position.x, 2);
        Assert.True(anim.GetBool("isRunning"));
        Input.SetButton("Jump", true);
        Run(32);
        Assert.Equal(2.94f, player.transform.position.y, 2);
        Assert.False(anim.GetBool("isGrounded"));
        Run(50);
        // While grounded, a 2-unit floor move along z must move the player the same 2 in one
        // frame.
        floor.transform.position += new Vector3(0, 0, 2);
        Run(1);
        Assert.Equal(2f, player.transform.position.z, 2);
        Input.SetButton("Jump", false);
        Run(1);
        // Jump is released for a frame and pressed again to start a new jump; five frames in, the
        // player is airborne, so a floor move must not carry them and z stays 2.
        Input.SetButton("Jump", true);
        Run(5);
        floor.transform.position += new Vector3(0, 0, 2);
        Run(1);
        Assert.Equal(2f, player.transform.position.z, 2);
    }

    [Fact]
    public void PlatformTriggerParentsThePlayerAndLetsGoUprightAtScaleOne()
    {
        Floor();
        var player = Walker();
        var platform = Make("Platform", new Vector3(3, 0.5f, 0));
        Box(platform, new Vector3(2, 1, 2), true);
        Add<MovingPlatform>(platform);
        Walk(1, 30);
        Assert.Equal(platform.transform, player.transform.parent);
        // The platform's 1.5 scale and 20 degree tilt must not stay on the player once the jump
        // unparents it.
        platform.transform.localScale = Vector3.one * 1.5f;
        platform.transform.rotation = Quaternion.Euler(20, 0, 0);
        Input.SetButton("Jump", true);
        Run(30);
        Assert.Null(player.transform.parent);
        Assert.Equal(Vector3.one, player.transform.localScale);
        Assert.Equal(1f, player.transform.up.y, 3);
        Assert.Equal(90f, player.transform.rotation.eulerAngles.y, 0);
    }

    [Fact]
    public void ControllerHitOnAMovingPlatformParentsAndOnAnythingElseUnparents()
    {
        // The platform spans x -1 to 1 with its top at y 0. The ground spans x 1 to 21, so walking
        // along +x leaves the platform for the ground.
        var platform = Box(Make("Platform", new Vector3(0, -0.5f, 0), "MovingPlatform"), new Vector3(2, 1, 2)).transform;
        Box(Make("Ground", new Vector3(11, -0.5f, 0)), new Vector3(20, 1, 20));
        var player = Walker();
        Add<PlayerPlatformAttach>(player);
        Run(1);
        Assert.Equal(platform, player.transform.parent);
        Walk(1, 40);
        Assert.Null(player.transform.parent);
    }

    [Fact]
    public void CageFloorCarriesThePlayerInsideAndNotAfterExit()
    {
        var cage = Make("Cage", Vector3.zero, "CageFloor");
        Box(cage, Vector3.one * 4, true);
        var player = Make("Player", Vector3.zero, "Player");
        Add<CharacterController>(player);
        Add<PlayerPlatformHandler>(player);
        // The cage moves 0.1 each frame for 10 frames, 1 in all, and the player must follow it to
        // x 1.
        for (int i = 0; i < 10; i++) { Run(1); cage.transform.position += new Vector3(0.1f, 0, 0); }
        Run(1);
        Assert.Equal(1f, player.transform.position.x, 3);
        // A 9-unit jump in one frame puts the 4-wide trigger at x 8 to 12, clear of the player, so
        // the player stays at x 1.
        cage.transform.position += new Vector3(9, 0, 0);
        Run(2);
        Assert.Equal(1f, player.transform.position.x, 3);
    }

    [Fact]
    public void FootstepsEveryIntervalWhileWalkingOnTheGroundOnly()
    {
        Floor();
        var player = Walker();
        var source = Add<AudioSource>(player);
        Add<PlayerSounds>(player, s => { s.footstepSounds = new[] { new AudioClip() }; s.footstepSource = source; });
        // Standing still for one second plays no footsteps.
        Run(50);
        Assert.Empty(source.played);
        Walk(1, 51);
        // Fifty-one frames (1.02 s) of walking on the floor give exactly three footsteps.
        Assert.Equal(3, source.played.Count);
        // With Jump held the player leaves the ground, so the count must not grow.
        Input.SetButton("Jump", true);
        Walk(1, 50);
        Assert.Equal(3, source.played.Count);
    }

    [Fact]
    public void DarknessZoneDarkensAndHurtsInsideAndRestoresOutside()
    {
        Floor();
        var player = Walker();
        var twig = Twigs(player);
        var cam = Add<Camera>(Make("Camera", new Vector3(0, 5, -10), "MainCamera"));
        Color sky = cam.backgroundColor;
        // The trigger spans x 3 to 7 and y 0 to 2 on the walker's path.
        Add<DarknessZone>(Box(Make("Dark", new Vector3(5, 1, 0)), new Vector3(4, 2, 4), true).gameObject);
        Walk(1, 30);
        Run(100);
        Assert.Equal(2, twig.twigs.Count);
        Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags);
        Assert.Equal(0f, cam.backgroundColor.b, 1);
        Assert.Equal(0f, RenderSettings.fogColor.r, 1);
        Assert.True(RenderSettings.fogDensity > 0.2f);
        Walk(-1, 30);
        Run(200);
        // Two hundred frames (4 s) outside bring fog density back to 0.01, the clear flags back to
        // Skybox and the blue channel back to its starting value.
        Assert.Equal(0.01f, RenderSettings.fogDensity, 4);
        Assert.Equal(CameraClearFlags.Skybox, cam.clearFlags);
        Assert.Equal(sky.b, cam.backgroundColor.b, 2);
    }

    [Fact]
    public void StayingInTheDarkTakesDamageEveryInterval()
    {
        var player = Make("Player", Vector3.zero, "Player");
        Add<CharacterController>(player);
        var twig = Twigs(player);
        // The player starts inside the 4-wide trigger; 110 frames (2.2 s) there must leave two
        // twigs.
        Add<darknessZone>(Box(Make("Dark", Vector3.zero), Vector3.one * 4, true).gameObject);
        Run(110);
        Assert.Equal(2, twig.twigs.Count);
    }
}
