/*
 * Tests GatewayClient against ScriptedGateway, where each test plays the server's side frame by
 * frame: it sends hello, dispatches and opcodes, and waits for the client's next frame of a given
 * opcode. ConnectAsync plays the first connection through READY and leaves the client running on
 * _run. DisposeAsync cancels that run, waits for it and then disposes the server. Tests then force
 * reconnects and check whether the client resumes, with which session and sequence, or identifies
 * again.
 */
using System.Collections.Concurrent;
using Pelrivio.Core;
using Pelrivio.Core.Credentials;
using Pelrivio.Gateway;
using Pelrivio.Gateway.Model;
using System.Threading.Channels;
using Pelrivio.Gateway.Model.Data.Channel.Message;

namespace Pelrivio.Tests;

/// <summary>
/// GatewayClient against a server that the test scripts frame by frame.
/// </summary>
public class GatewayClientScriptedTests : IAsyncLifetime {
    /// <summary>
    /// Bounds every wait, so a client that never sends the expected frame fails the test instead of
    /// hanging it.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
    private readonly CancellationTokenSource _stop = new();
    private ScriptedGateway _server = null!;
    /// <summary>
    /// Starts out completed, so DisposeAsync can await it even when no client was run.
    /// </summary>
    private Task _run = Task.CompletedTask;

    /// <summary>
    /// Config without URIs; each test passes the server URI to RunAsync.
    /// </summary>
    internal static GatewayClient NewClient(string token) =>
        new(new FluxerConfig { CredentialProvider = () => Task.FromResult<ITokenCredentials>(new TokenCredentials(token)) });

    public async Task InitializeAsync() => _server = await ScriptedGateway.StartAsync();

    /// <summary>
    /// The client is stopped and awaited before the server is disposed, so it does not outlive the
    /// server it talks to.
    /// </summary>
    public async Task DisposeAsync() {
        await _stop.CancelAsync();
        await _run.WaitAsync(Timeout);
        await _server.DisposeAsync();
    }

    /// <summary>
    /// Runs a client and plays the first connection up to READY with the given session and sequence.
    /// </summary>
    private async Task<(GatewayClient, ScriptedGateway.Connection)> ConnectAsync(int interval, string session, int sequence) {
        var client = NewClient("scripted");
        _run = client.RunAsync(_server.Uri, _stop.Token);
        var connection = await _server.NextConnectionAsync();
        await connection.HelloAsync(interval);
        // The Identify frame must carry the token that NewClient was given.
        Assert.Equal("scripted", (await connection.ReceiveAsync(GatewayOpCode.Identify)).GetProperty("token").GetString());
        await connection.DispatchAsync("READY", sequence, $$"""{"session_id":"{{session}}"}""");
        return (client, connection);
    }

    /// <summary>
    /// Answers a reconnect with a 60 s hello, so no heartbeat timeout interferes. It then requires
    /// a Resume naming the given session and last sequence.
    /// </summary>
    private static async Task ResumesAsync(ScriptedGateway.Connection connection, string session, int sequence) {
        await connection.HelloAsync(60000);
        var resume = await connection.ReceiveAsync(GatewayOpCode.Resume);
        Assert.Equal((session, sequence), (resume.GetProperty("session_id").GetString(), resume.GetProperty("sequence").GetInt32()));
    }

    [Fact]
    public async Task HeartbeatsCarryTheSequenceAndASilentServerIsLeft() {
        // A 200 ms interval lets the missing acknowledgement drop the connection quickly.
        var (client, first) = await ConnectAsync(200, "s1", 5);
        // The heartbeat carries 5, the sequence READY was dispatched with.
        Assert.Equal(5, (await first.ReceiveAsync(GatewayOpCode.Heartbeat)).GetInt32());

        // No acknowledgement comes, so after 1.2 intervals the client drops this connection and resumes.
        var second = await _server.NextConnectionAsync();
        await ResumesAsync(second, "s1", 5);

        // A server heartbeat request is answered at once, long before the 60 s interval.
        await second.SendAsync("""{"opcode":1}""");
        Assert.Equal(5, (await second.ReceiveAsync(GatewayOpCode.Heartbeat)).GetInt32());
        // Opcode 11 acknowledges the heartbeat; the loop then waits for the client to record a
        // latency from it.
        await second.SendAsync("""{"opcode":11}""");
        while (client.LastLatency == TimeSpan.Zero)
            await Task.Delay(10).WaitAsync(Timeout);
        Assert.True(client.AverageLatency > TimeSpan.Zero);
    }

    [Fact]
    public async Task ReconnectInvalidSessionAndCloseResumeOrIdentify() {
        var (client, first) = await ConnectAsync(60000, "s1", 1);
        var connected = new ConcurrentQueue<ConnectionState>();
        client.ConnectionStateChanged += connected.Enqueue;
        // Opcode 7 asks the client to reconnect.
        await first.SendAsync("""{"opcode":7}""");

        var second = await _server.NextConnectionAsync();
        await ResumesAsync(second, "s1", 1);
        // RESUMED carries sequence 2, which the next Resume must report.
        await second.DispatchAsync("RESUMED", 2, "null");
        while (client.ConnectionState != ConnectionState.Connected)
            await Task.Delay(10).WaitAsync(Timeout);
        // The state queue was subscribed after the first connect, so it shows the client passed
        // through Reconnecting.
        Assert.Contains(ConnectionState.Reconnecting, connected);

        // An invalid session with data true still leads to a Resume, now with sequence 2.
        await second.SendAsync("""{"opcode":9,"data":true}""");
        var third = await _server.NextConnectionAsync();
        await ResumesAsync(third, "s1", 2);

        // With data false the client must identify afresh instead of resuming.
        await third.SendAsync("""{"opcode":9,"data":false}""");
        var fourth = await _server.NextConnectionAsync();
        await fourth.HelloAsync(60000);
        await fourth.ReceiveAsync(GatewayOpCode.Identify);
        await fourth.DispatchAsync("READY", 1, """{"session_id":"s2"}""");
        // The new session from this READY replaces s1, which the next Resume must name.
        while (client.SessionId != "s2")
            await Task.Delay(10).WaitAsync(Timeout);

        // After close code 4000 the client resumes s2 with sequence 1.
        await fourth.CloseAsync(4000);
        await ResumesAsync(await _server.NextConnectionAsync(), "s2", 1);
    }

    [Fact]
    public async Task DispatchesReachTypedHandlersAndSurviveUnknownEventsAndThrowingHandlers() {
        var (client, connection) = await ConnectAsync(60000, "s1", 1);
        var messages = Channel.CreateUnbounded<GatewayMessage>();
        // Subscribed first and always throws, so the second handler proves that the dispatch goes
        // on past it.
        client.MessageCreate += _ => throw new InvalidOperationException("a handler's fault");
        client.MessageCreate += m => messages.Writer.WriteAsync(m).AsTask();

        // An unknown event must not stop the client from handling the dispatches after it.
        await connection.DispatchAsync("SOMETHING_NEW", 2, """{"id":"1"}""");
        for (var sequence = 3; sequence <= 4; sequence++) {
            await connection.DispatchAsync("MESSAGE_CREATE", sequence,
                $$"""{"id":"{{sequence}}","channel_id":"5","author":{"id":"1","username":"u"},"content":"m{{sequence}}","timestamp":"2024-01-01T00:00:00+00:00"}""");
            Assert.Equal($"m{sequence}", (await messages.Reader.ReadAsync().AsTask().WaitAsync(Timeout)).Content);
        }

        await connection.SendAsync("""{"opcode":1}""");
        // The heartbeat reports 4, the last dispatch's sequence, so the client kept tracking
        // sequences throughout.
        Assert.Equal(4, (await connection.ReceiveAsync(GatewayOpCode.Heartbeat)).GetInt32());
    }
}
