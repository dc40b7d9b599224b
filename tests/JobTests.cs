using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, played from the start.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void SplashFitsTheCameraThenLoadsTheGame()
    {
        Host.Step();
        Transform splash = GameObject.Find("Splash").transform;
        Assert.Equal(5.625f, splash.localScale.x, 3);
        Assert.Null(GameObject.Find("GameEngine"));
        ToMenu();
        Assert.Null(GameObject.Find("Splash"));
        Assert.Contains("[MainMenu]", Screen());
    }
}
