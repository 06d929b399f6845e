using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Pelrivio.StandIn;

namespace Pelrivio.Tests;

/// <summary>
/// The stand-in server, hosted in this process on a free port for one test:
/// <c>await using var server = await StandInFixture.StartAsync();</c>
/// </summary>
public sealed class StandInFixture : IAsyncDisposable {
    private readonly WebApplication _app;

    private StandInFixture(WebApplication app, string token) {
        _app = app;
        Token = token;
        var port = new Uri(app.Urls.First()).Port;
        ApiUri = new Uri($"http://127.0.0.1:{port}/");
        GatewayUri = new Uri($"ws://127.0.0.1:{port}/gateway");
        State = app.Services.GetRequiredService<StandInState>();
    }

    public string Token { get; }
    public Uri ApiUri { get; }
    public Uri GatewayUri { get; }
    public StandInState State { get; }

    /// <param name="heartbeatInterval">The Hello interval in ms; null keeps the setting's 41250.</param>
    public static async Task<StandInFixture> StartAsync(string token = "stand-in-token", int? heartbeatInterval = null) {
        List<string> args = ["0", $"--BotToken={token}", "--Logging:LogLevel:Default=Warning"];
        if (heartbeatInterval is { } ms) args.Add($"--HeartbeatInterval={ms}");
        var app = StandInServer.Build([.. args]);
        await app.StartAsync();
        return new StandInFixture(app, token);
    }

    public async ValueTask DisposeAsync() {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
