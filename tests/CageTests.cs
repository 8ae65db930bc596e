/*
 * Scene-level tests for the cage build a small world with Make, Add and Box, advance it with Run,
 * and then assert on positions, velocities, enabled flags, played clips and logged messages. They
 * cover the 3D cage breaking on the ground and handing the camera to gameplay, the 2D cage pushed
 * by the horizontal axis with its wind sound, the hinge chain breaking past an angle, the 2D cage
 * shattering on a hard landing, and the two 3D swing scripts. Input axes and Time.fixedDeltaTime
 * are set directly, so later steps of a test see what earlier steps left.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CageTests : World
{
    /// <summary>
    /// The bar starts on layer 3. The first case expects it moved to layer 7, with AutoCamManager
    /// as the intro camera. The second case uses a layer name that does not exist, expects layer 0
    /// and a logged warning, and uses CageCamera instead.
    /// </summary>
    [Theory, InlineData("HeldObject", 7, true), InlineData("NoSuchLayer", 0, false)]
    public void CageLandingOnGroundBreaksIntoDebrisAndHandsTheCameraToGameplay(string debrisLayer, int layer, bool autoCam)
    {
        var cam = Make("Camera", new Vector3(0, 5, -10), "MainCamera");
        Add<Camera>(cam);
        // Gameplay starts disabled, so the later Assert.True(gameplay.enabled) proves the
        // hand-over turned it on.
        var gameplay = Add<CameraMovement>(cam, m => m.enabled = false);
        Behaviour intro = autoCam
            ? Add<AutoCamManager>(cam, a => a.gameplayScript = gameplay)
            : Add<CageCamera>(cam, c => c.gameplayCameraScript = gameplay);
        // The ground is a 10 by 1 by 10 box tagged Ground, centred at the origin under the cage,
        // which starts at height 2.
        Box(Make("Ground", Vector3.zero, "Ground"), new Vector3(10, 1, 10), true);
        var cage = Make("Cage", new Vector3(0, 2, 0));
        Add<Rigidbody>(cage);
        var clip = new AudioClip();
        var sensor = Make("Sensor", cage.transform.position);
        Box(sensor, Vector3.one);
        Add<CageBreakerSensor>(sensor, s => { s.breakSound = clip; s.debrisLayer = debrisLayer; });
        var bar = Make("Bar", new Vector3(1, 2, 0), layer: 3);
        Add<Renderer>(bar);
        var player = Make("Player", cage.transform.position, "Player");
        // Sensor, bar and player hang under the cage so the asserts can check that breaking
        // detaches the bar and the player and destroys only the cage.
        foreach (var g in new[] { sensor, bar, player }) g.transform.parent = cage.transform;
        Run(40);

        Assert.Contains(clip, AudioSource.playedAtPoint);
        Assert.False(intro.enabled);
        Assert.True(gameplay.enabled);
        // A destroyed UnityEngine object converts to false, so this checks that the cage is gone,
        // while the later Assert.True(player) checks that the player survives.
        Assert.False(cage);
        Assert.Null(bar.transform.parent);
        Assert.Equal(layer, bar.layer);
        Assert.NotNull(bar.GetComponent<BoxCollider>());
        Assert.NotNull(bar.GetComponent<Rigidbody>());
        Assert.True(player);
        Assert.Null(player.transform.parent);
        // A warning is expected exactly when the layer lookup fails, which is the layer 0 case.
        Assert.Equal(layer == 0, Debug.messages.Exists(m => m.StartsWith("Warning: ")));
    }

    [Fact]
    public void TwoDCageIsPushedOnlyAlongItsMotionAndTheWindRisesWithSpeed()
    {
        // A 100-wide floor one unit below keeps the cage resting, so the first check sees it at
        // zero speed.
        Add<BoxCollider2D>(Make("Floor", new Vector3(0, -1, 0)), b => b.size = new Vector2(100, 1));
        var cage = Make("Cage", Vector3.zero);
        Add<BoxCollider2D>(cage);
        var body = Add<Rigidbody2D>(cage);
        var wind = Add<AudioSource>(cage);
        Add<CageMotor>(cage);
        Run(2);
        // With no input the wind sits at pitch 0.8 and volume 0. Once the body moves at x speed 6,
        // the next block expects pitch 1.08 and volume 0.12.
        Assert.Equal(0.8f, wind.pitch, 3);
        Assert.Equal(0f, wind.volume, 3);

        Input.SetAxis("Horizontal", 1f);
        Run(2);
        Assert.Equal(6f, body.linearVelocity.x, 3);
        Assert.Equal(1.08f, wind.pitch, 3);
        Assert.Equal(0.12f, wind.volume, 3);

        // Pushing against the motion has no effect: x velocity is still 6 after two more steps.
        Input.SetAxis("Horizontal", -1f);
        Run(2);
        Assert.Equal(6f, body.linearVelocity.x, 3);
    }

    [Fact]
    public void ChainBreaksOncePastBreakAngle()
    {
        var clip = new AudioClip();
        var anchor = Make("Hook", Vector3.zero);
        // The cage starts at (1, -0.1), just below the hook's level, and breakLinkIndex is left at
        // its default for the first run.
        var cage = Make("Cage", new Vector3(1, -0.1f, 0));
        var links = new List<HingeJoint2D>();
        for (int i = 0; i < 3; i++)
        {
            var link = Make("Link", Vector3.zero);
            Add<Rigidbody2D>(link);
            links.Add(Add<HingeJoint2D>(link));
        }
        var chain = Add<ChainManager>(Make("Chain", Vector3.zero), c =>
        {
            c.anchorPoint = anchor.transform; c.cageTransform = cage.transform; c.chainLinks = links; c.breakSound = clip;
        });
        Run(5);
        // After the first run with the default index, link 2 is still intact.
        Assert.True(links[2].enabled);

        // Index 3 lies past the last of the three links, so raising the cage level with the hook
        // breaks nothing and plays no sound.
        chain.breakLinkIndex = 3;
        cage.transform.position = new Vector3(1, 0, 0);
        Run(5);
        Assert.True(links.TrueForAll(l => l.enabled));
        Assert.Empty(chain.GetComponent<AudioSource>().played);

        // With index 2 the same position breaks exactly that link. It is disabled, link 1 stays
        // on, the freed link gets a nonzero x velocity, and the break clip plays once.
        chain.breakLinkIndex = 2;
        Run(5);
        Assert.False(links[2].enabled);
        Assert.True(links[1].enabled);
        Assert.NotEqual(0f, links[2].GetComponent<Rigidbody2D>().linearVelocity.x);
        Assert.Equal(new[] { clip }, chain.GetComponent<AudioSource>().played);
    }

    /// <summary>
    /// A drop from height 5 must shatter and a drop from 1 must not. The cage is placed at height +
    /// 0.5 above ground whose top is at y 0.
    /// </summary>
    [Theory, InlineData(5f, true), InlineData(1f, false)]
    public void HardTwoDImpactShattersTheCageIntoThePrefabsPieces(float height, bool shatters)
    {
        // The prefab sits under an inactive parent, so its Finish-tagged piece is not found by
        // FindGameObjectWithTag until an active spawned copy exists.
        var assets = Make("Assets", Vector3.zero);
        assets.SetActive(false);
        var prefab = Make("Broken", Vector3.zero);
        prefab.transform.parent = assets.transform;
        var piece = Make("Piece", Vector3.zero, "Finish");
        Add<Rigidbody2D>(piece);
        piece.transform.parent = prefab.transform;
        Add<BoxCollider2D>(Make("Ground", new Vector3(0, -0.5f, 0)), b => b.size = new Vector2(100, 1));
        var clip = new AudioClip();
        var cage = Make("Cage", new Vector3(0, height + 0.5f, 0));
        Add<BoxCollider2D>(cage);
        // The sideways speed of 4 lets the last assert check that shards carry on with a similar
        // velocity, between 2 and 6.
        Add<Rigidbody2D>(cage, r => r.linearVelocity = new Vector2(4, 0));
        Add<ShatterCage>(cage, s => { s.brokenCagePrefab = prefab; s.impactSounds = new[] { clip }; });
        Run(70);

        var shard = GameObject.FindGameObjectWithTag("Finish");
        Assert.Equal(shatters, shard != null);
        Assert.Equal(shatters, !cage);
        Assert.Equal(shatters, AudioSource.playedAtPoint.Contains(clip));
        if (shatters) Assert.InRange(shard.GetComponent<Rigidbody2D>().linearVelocity.x, 2f, 6f);
    }

    [Fact]
    public void ThreeDCageIsPushedCappedAndBreaksFreePastAngleToBreak()
    {
        // The cage hangs 2 below the pivot with gravity off, so only the script and the joint move
        // it.
        var cage = Make("Cage", new Vector3(0, -2, 0));
        var body = Add<Rigidbody>(cage, r => r.useGravity = false);
        var joint = Add<ConfigurableJoint>(cage);
        Add<cageSwingFixed>(cage, s => { s.cageRigidbody = body; s.cageJoint = joint; s.pivotPoint = Make("Pivot", Vector3.zero).transform; });
        Input.SetAxis("Horizontal", 1f);
        Run(10);
        // After ten steps of full axis, x speed reads 5.97, the capped push, and the joint is
        // still there.
        Assert.Equal(5.97f, body.linearVelocity.x, 3);
        Assert.True(joint);

        // Twenty more steps swing the cage past the break angle. The joint is destroyed and y
        // velocity reads -10.
        Run(20);
        Assert.False(joint);
        Assert.Equal(-10f, body.linearVelocity.y, 3);
    }

    [Fact]
    public void RiderMovesPushesTheCageAndIsDraggedByIt()
    {
        // The rider is at the origin and the cage five units ahead, with gravity off.
        var cage = Add<Rigidbody>(Make("Cage", new Vector3(0, 0, 5)), r => r.useGravity = false);
        var rider = Make("Rider", Vector3.zero);
        Add<CageSwinger>(rider, s => s.cageRigidbody = cage);
        Input.SetAxis("Horizontal", 1f);
        Run(10);
        // Ten steps of axis give the cage x velocity 1 and move the rider to 0.445. Ten idle steps
        // then drag the rider on to 0.545.
        Assert.Equal(1f, cage.linearVelocity.x, 3);
        Assert.Equal(0.445f, rider.transform.position.x, 3);

        Input.SetAxis("Horizontal", 0f);
        Run(10);
        Assert.Equal(0.545f, rider.transform.position.x, 3);

        // With fixedDeltaTime 0.02 and Run steps of 0.01, the cage starting from rest still
        // reaches x velocity 1.
        Time.fixedDeltaTime = 0.02f;
        cage.linearVelocity = Vector3.zero;
        Input.SetAxis("Horizontal", 1f);
        Run(20, 0.01f);
        Assert.Equal(1f, cage.linearVelocity.x, 3);
    }
}
