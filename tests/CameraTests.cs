/*
 * Camera tests on a Level floor with a walking player cover the follow camera's dead zone, the
 * puzzle zone's zoom, the camera zone's move, turn and field of view, and the two ways a wall
 * between camera and player is handled: shader cut-out or fading. Each test walks the player
 * through Walk and reads back the camera transform, lens or material values.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Level
{
    [Fact]
    public void FollowCameraFollowsPastTheDeadZoneAndRestsInsideIt()
    {
        var player = Make("Player", Vector3.zero, "Player");
        var cam = Make("Camera", new Vector3(2, 5, -10), "MainCamera");
        // Shake is zeroed so positions come out exact. The offset equals the start position, so x
        // stays 2 and the x angle reads 345, checked as 345 - 360 = -15.
        Add<CameraMovement>(cam, c => { c.player = player.transform; c.shakeAmount = 0; c.normalOffset = new Vector3(2, 5, -10); });
        Run(10);
        Assert.Equal(2f, cam.transform.position.x, 3);
        Assert.Equal(-15f, cam.transform.rotation.eulerAngles.x - 360f, 2);

        // Moving the player to x 10 leaves the dead zone, so the camera catches up to 10. Stepping
        // back to 9 stays inside the zone, so the camera rests.
        player.transform.position = new Vector3(10, 0, 0);
        Run(200);
        Assert.Equal(10f, cam.transform.position.x, 1);

        player.transform.position = new Vector3(9, 0, 0);
        Run(50);
        Assert.Equal(10f, cam.transform.position.x, 1);
    }

    [Fact]
    public void PuzzleZoneZoomsTheMainCameraInAndOutAndLogsAMissingCameraMovement()
    {
        Floor();
        var player = Walker();
        var cam = Make("Camera", new Vector3(0, 5, -10), "MainCamera");
        Add<Camera>(cam);
        var follow = Add<CameraMovement>(cam, c => { c.player = player.transform; c.shakeAmount = 0; });
        // The zone is a 4 by 2 by 4 box centred at x 5, which the walk right enters and the walk
        // left leaves.
        var zone = Make("Puzzle", new Vector3(5, 1, 0));
        Box(zone, new Vector3(4, 2, 4), true);
        Add<PuzzleZoneTrigger>(zone);
        Walk(1, 30);
        Run(200);
        // Inside the zone the camera z settles at -5, and back out it returns to -10.
        Assert.Equal(-5f, cam.transform.position.z, 1);
        Walk(-1, 30);
        Run(200);
        Assert.Equal(-10f, cam.transform.position.z, 1);
        Object.Destroy(follow);
        // Destroy takes effect at the end of the frame, so one step runs before the new trigger
        // looks for CameraMovement and is expected to log an error naming it.
        Run(1);
        Add<PuzzleZoneTrigger>(zone);
        Run(1);
        Assert.Contains(Debug.messages, m => m.StartsWith("Error: ") && m.Contains("CameraMovement"));
    }

    [Fact]
    public void CameraZoneMovesTurnsAndZoomsTheMainCamera()
    {
        Floor();
        Walker();
        var cam = Make("Camera", new Vector3(0, 5, -10), "MainCamera");
        var lens = Add<Camera>(cam);
        Add<CameraZoneController>(cam);
        var spot = Make("Spot", new Vector3(10, 4, -6)).transform;
        var target = Make("Target", new Vector3(10, 0, 0)).transform;
        Add<CameraZone>(Box(Make("Zone", new Vector3(5, 1, 0)), new Vector3(4, 2, 4), true).gameObject,
            z => { z.cameraPosition = spot; z.lookTarget = target; z.zoneFOV = 40; });
        Walk(1, 30);
        Run(200);
        // After settling, the camera sits on the spot, faces the target (dot product 1) and has
        // field of view 40.
        Assert.Equal(0f, Vector3.Distance(spot.position, cam.transform.position), 2);
        Assert.Equal(1f, Vector3.Dot(cam.transform.forward, (target.position - spot.position).normalized), 3);
        Assert.Equal(40f, lens.fieldOfView, 1);
    }

    [Fact]
    public void WallBetweenCameraAndPlayerIsCutOutUntilClearOrAnotherIsHit()
    {
        Floor();
        var player = Walker();
        // The player is moved to layer 2, apart from the walls.
        player.layer = 2;
        Add<CameraWallHider>(Make("Camera", new Vector3(0, 5, -10)), h => { h.player = player.transform; h.wallLayer = 1; });
        Material Wall(float x) => Add<Renderer>(Box(Make("Wall", new Vector3(x, 3, -5)), new Vector3(2, 2, 0.5f)).gameObject).material;
        // Wall a stands between the camera and the starting player. The first walk right clears a
        // and puts b in line, and the second walk clears b too.
        Material a = Wall(0), b = Wall(4);
        Run(1);
        // A wall in the line gets cut-out size 1, centred on the player's position, and a cleared
        // wall is set back to 0.
        Assert.Equal(1f, a.GetFloat("_CutoutSize"));
        Assert.Equal(player.transform.position, a.GetVector("_CutoutPosition"));
        Walk(1, 80);
        Assert.Equal(0f, a.GetFloat("_CutoutSize"));
        Assert.Equal(1f, b.GetFloat("_CutoutSize"));
        Walk(1, 80);
        Assert.Equal(0f, b.GetFloat("_CutoutSize"));
    }

    [Fact]
    public void ObstaclesBetweenCameraAndPlayerFadeAndComeBack()
    {
        Floor();
        var player = Walker();
        // A mask value of 1 is bit 0, which selects layer 0.
        Add<ObjectFadeWhenObstructing>(Make("Camera", new Vector3(0, 5, -10)), f => { f.player = player.transform; f.obstructionMask = 1; });
        var tree = Add<Renderer>(Box(Make("Tree", new Vector3(0, 3, -5)), new Vector3(2, 2, 0.5f)).gameObject).material;
        Run(60);
        // An obstructing tree fades to alpha 0.3 and returns to 1 once the player walks out of
        // line.
        Assert.Equal(0.3f, tree.color.a);
        Walk(1, 40);
        Run(60);
        Assert.Equal(1f, tree.color.a);

        // A short walk back and a shorter walk on still end clear of the tree, which stays fully
        // opaque.
        Walk(-1, 20);
        Walk(1, 10);
        Run(100);
        Assert.Equal(1f, tree.color.a);
    }
}
