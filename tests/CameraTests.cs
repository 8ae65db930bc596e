using UnityEngine;
using Xunit;

public class CameraTests : World
{
    [Fact]
    public void FollowCameraFollowsPastTheDeadZoneAndRestsInsideIt()
    {
        var player = Make("Player", Vector3.zero, "Player");
        var cam = Make("Camera", new Vector3(0, 5, -10), "MainCamera");
        Add<CameraMovement>(cam, c => { c.player = player.transform; c.shakeAmount = 0; });
        Run(10);
        Assert.Equal(0f, cam.transform.position.x, 3);
        Assert.Equal(-15f, cam.transform.rotation.eulerAngles.x - 360f, 2);

        player.transform.position = new Vector3(10, 0, 0);
        Run(200);
        Assert.Equal(8f, cam.transform.position.x, 1);

        player.transform.position = new Vector3(9, 0, 0);
        Run(50);
        Assert.Equal(8f, cam.transform.position.x, 1);
    }
}
