using UnityEngine;
using Xunit;

public class PlayerTests : World
{
    [Fact]
    public void SpritesFaceFrontForWOrSAndSideForAOrD()
    {
        var player = Make("Player", Vector3.zero);
        var side = Make("Side", Vector3.zero);
        var front = Make("Front", Vector3.zero);
        front.SetActive(false);
        Add<PlayerSpriteSwitcher>(player, s => { s.sideSprites = side; s.frontSprites = front; });

        Hold(KeyCode.W);
        Run(2);
        Assert.True(front.activeSelf);
        Assert.False(side.activeSelf);

        Hold(KeyCode.D);
        Run(1);
        Assert.True(side.activeSelf);
        Assert.False(front.activeSelf);
    }
}
