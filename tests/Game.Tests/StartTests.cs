/*
 * Tests that the host-command-started splash scene switches to login only once waits total just
 * over three seconds.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests : IClassFixture<ServerTests.ServerFixture>
{
    static string Run(string line)
    {
        var w = new StringWriter();
        HostCommands.Execute(line, w);
        return w.ToString();
    }

    [Fact]
    public void SplashLeadsToLoginAfterThreeSeconds()
    {
        HostCommands.Start();
        Assert.StartsWith("scene: splash", Run("show"));
        Run("wait 2.9");
        Assert.StartsWith("scene: splash", Run("show"));
        // At 2.9 seconds the scene is still splash; this adds 0.2 for a total of 3.1, just past
        // the three-second threshold.
        Run("wait 0.2");
        Assert.StartsWith("scene: login", Run("show"));
    }
}
