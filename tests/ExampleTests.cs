/*
 * Runs the example program against a fresh fixture and checks its printed answers. It then drives
 * ExampleHost directly to see which messages it takes as commands.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Pelrivio.Example;
using Pelrivio.Gateway.Model.Data.Channel.Message;

namespace Pelrivio.Tests;

/// <summary>
/// The example's host part running the example module's commands against the stand-in.
/// </summary>
public class ExampleTests {
    [Fact]
    public async Task TheExampleRunsTheCommandByNameAndByAliasAndPrintsTheStoredAnswers() {
        await using var standIn = await StandInFixture.StartAsync();
        var output = new StringWriter();
        // The run is bounded at 60 seconds, so a stuck example fails the test instead of hanging
        // it.
        await Program.RunAsync(standIn.ApiUri, standIn.Token, output).WaitAsync(TimeSpan.FromSeconds(60));
        // The numbers in these lines are message ids from the server's counter, which starts at
        // 10001.
        Assert.Contains("answer 10002: \"Echo: hello there\"", output.ToString());
        Assert.Contains("answer 10004: \"Echo: hi\"", output.ToString());
        Assert.Contains("answer 10006: \"This is guild 1000.\"", output.ToString());
    }

    [Fact]
    public async Task AGuildOnlyCommandIsRefusedInADm() {
        await using var standIn = await StandInFixture.StartAsync();
        var host = new ExampleHost(ApplicationTests.App(standIn), NullLoggerFactory.Instance, new EchoModule());
        // Builds a message in channel 3000, a DM, from user 101.
        GatewayMessage Message(string content) => new(1, 3000, new(101, "alice"), content, DateTimeOffset.UtcNow);

        // A guild-only command and an unknown one both return false.
        Assert.False(await host.HandleAsync(Message("+guild")));
        Assert.False(await host.HandleAsync(Message("+unknown")));
        // The capital E shows that command names match regardless of case.
        Assert.True(await host.HandleAsync(Message("+Echo still answered")));
    }
}
