using UnityEngine;
using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void GameLoads()
    {
        LoadGame();
        Assert.False(VPC.loadingScreen.activeSelf);
        Assert.Equal("Grass", BlockNameAt(GroundUnderPlayer()));
        Assert.Empty(Engine.exceptions);
    }
}
