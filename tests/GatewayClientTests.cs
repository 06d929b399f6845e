/*
 * Tests GatewayClient against the fixture's gateway the way a caller uses it: connect, wait for
 * Connected, then subscribe to events or send updates and await the echo. Next turns one event
 * into a TaskCompletionSource, and each await is bounded by Timeout. Every test but the first
 * connects through ConnectAsync, which leaves the run on _run. DisposeAsync cancels it and waits
 * for it before disposing the fixture.
 */
using System.Collections.Concurrent;
using Pelrivio.Dto.Users;
using Pelrivio.Gateway;
using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.Model.Data.Guild;
using Pelrivio.Gateway.Model.Data.User;
using Pelrivio.Gateway.Model.Data.Voice;

namespace Pelrivio.Tests;

/// <summary>
/// GatewayClient as a caller runs it, against the stand-in server.
/// </summary>
public class GatewayClientTests : IAsyncLifetime {
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
    private readonly CancellationTokenSource _stop = new();
    private StandInFixture _standIn = null!;
    private Task _run = Task.CompletedTask;

    /// <summary>
    /// A one-second heartbeat interval lets the latency test see an acknowledgement well within the
    /// timeout.
    /// </summary>
    public async Task InitializeAsync() => _standIn = await StandInFixture.StartAsync(heartbeatInterval: 1000);

    public async Task DisposeAsync() {
        await _stop.CancelAsync();
        await _run.WaitAsync(Timeout);
        await _standIn.DisposeAsync();
    }

    /// <summary>
    /// Returns only after the client reports Connected, so callers can send updates at once.
    /// </summary>
    private async Task<GatewayClient> ConnectAsync() {
        var client = GatewayClientScriptedTests.NewClient(_standIn.Token);
        var connected = new TaskCompletionSource();
        client.ConnectionStateChanged += s => {
            if (s == ConnectionState.Connected) connected.TrySetResult();
        };
        _run = client.RunAsync(_standIn.GatewayUri, _stop.Token);
        await connected.Task.WaitAsync(Timeout);
        return client;
    }

    /// <summary>
    /// RunContinuationsAsynchronously keeps the awaiting test code from running inside the client's
    /// event call. TrySetResult lets later events pass without error, since the handler stays
    /// subscribed.
    /// </summary>
    private static TaskCompletionSource<T> Next<T>(Action<Func<T, Task>> subscribe) {
        var next = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        subscribe(value => {
            next.TrySetResult(value);
            return Task.CompletedTask;
        });
        return next;
    }

    [Fact]
    public async Task IdentifiesThenReadyAndGuildCreateConnectIt() {
        // A token of only whitespace makes RunAsync return on its own, leaving the client Offline.
        var noToken = GatewayClientScriptedTests.NewClient(" ");
        await noToken.RunAsync(_standIn.GatewayUri).WaitAsync(Timeout);
        Assert.Equal(ConnectionState.Offline, noToken.ConnectionState);

        var client = GatewayClientScriptedTests.NewClient(_standIn.Token);
        var states = new ConcurrentQueue<ConnectionState>();
        client.ConnectionStateChanged += states.Enqueue;
        var ready = Next<ReadyPayload>(h => client.Ready += h);
        var guild = Next<GatewayGuildCreate>(h => client.GuildCreate += h);
        // Wraps the handler so that only the Connected state completes the task.
        var connected = Next<ConnectionState>(h => client.ConnectionStateChanged += s => {
            if (s == ConnectionState.Connected) h(s);
        });
        _run = client.RunAsync(_standIn.GatewayUri, _stop.Token);

        await connected.Task.WaitAsync(Timeout);
        // The first three states must come in this order: Connecting, Authenticating, Connected.
        Assert.Equal([ConnectionState.Connecting, ConnectionState.Authenticating, ConnectionState.Connected], states.Take(3));
        Assert.Equal((await ready.Task).SessionId, client.SessionId);
        var guildCreate = await guild.Task.WaitAsync(Timeout);
        // The guild payload carries the three seeded channels whose guild_id matches.
        Assert.Equal(("Stand-in Guild", 3), (guildCreate.Name, guildCreate.Channels.Length));
    }

    [Fact]
    public async Task HeartbeatAcknowledgementsMeasureLatency() {
        var client = await ConnectAsync();
        // Latency stays zero until the first acknowledgement, so it is polled for.
        while (client.LastLatency == TimeSpan.Zero)
            await Task.Delay(20).WaitAsync(Timeout);
        Assert.True(client.AverageLatency > TimeSpan.Zero);
    }

    [Fact]
    public async Task PresenceAndVoiceStateUpdatesComeBackAsAsked() {
        var client = await ConnectAsync();
        var presence = Next<PresenceResponse>(h => client.PresenceUpdate += h);
        await client.UpdatePresenceAsync(UserStatus.Idle, afk: true, mobile: false, new CustomStatus("away"));
        var echoed = await presence.Task.WaitAsync(Timeout);
        Assert.Equal((UserStatus.Idle, true, false, "away"), (echoed.Status, echoed.Afk, echoed.Mobile, echoed.CustomStatus?.Text));

        // A new task is needed because the previous one has already completed.
        presence = Next<PresenceResponse>(h => client.PresenceUpdate += h);
#pragma warning disable CS0618 // the obsolete overload is still a job
        await client.UpdatePresenceAsync(new PresenceUpdate(UserStatus.Dnd, Mobile: true, Afk: false));
#pragma warning restore CS0618
        echoed = await presence.Task.WaitAsync(Timeout);
        // The obsolete record form must still reach the server with its fields intact.
        Assert.Equal((UserStatus.Dnd, false, true), (echoed.Status, echoed.Afk, echoed.Mobile));

        var voice = Next<VoiceStateResponse>(h => client.VoiceStateUpdate += h);
        await client.UpdateVoiceStateAsync(new UpdateVoiceState(1000, 2002, Mute: true, Deaf: false, SelfMute: false, SelfDeaf: true));
        var state = await voice.Task.WaitAsync(Timeout);
        Assert.Equal((2002UL, 100UL, true, false, false, true),
            (state.ChannelId?.Value, state.UserId.Value, state.Mute, state.Deaf, state.SelfMute, state.SelfDeaf));
    }

    [Fact]
    public async Task PresenceCountsAreCountedByTheServerForTheAskedGuilds() {
        var client = await ConnectAsync();
        // Asks for guild 1000 and guild 1, but guild 1 is not among the known guilds, and only one
        // count comes back.
        var counts = await client.GetPresenceCountAsync([1000, 1]).WaitAsync(Timeout);
        var count = Assert.Single(counts);
        // The counts give three members with two online, matching the invite test in
        // ApplicationTests.
        Assert.Equal((1000UL, 3, 2), (count.GuildId.Value, count.MemberCount, count.OnlineCount));
    }
}
