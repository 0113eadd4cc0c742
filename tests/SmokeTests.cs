using UnityEngine;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void StartReachesMenu()
    {
        using (Play play = new Play())
        {
            play.ToMenu();
            Assert.True(play.Logged("[scene] MainMenu"));
        }
    }
}
