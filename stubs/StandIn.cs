// The stand-in server: a small stand-in for the chat platform's REST API and WebSocket gateway, for
// running the libraries, the tests and the example on this machine. It is not the real service: it
// knows only the routes and gateway requests that those callers use, and keeps its data (loaded
// from seed.json) in memory.
//
// Start: dotnet run --project stubs -- 5080 [--BotToken=...] [--HeartbeatInterval=ms]
// REST on http://127.0.0.1:PORT/, the gateway on ws://127.0.0.1:PORT/gateway.

using System.Globalization;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Pelrivio.StandIn;

public static class StandInServer {
    // Keeps "+" and non-ASCII text readable; the output is the same JSON.
    internal static readonly JsonSerializerOptions Wire = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static void Main(string[] args) => Build(args).Run();

    /// <summary>
    /// The first argument that is not a --setting is the port (0 picks a free one; default 5080);
    /// the rest is ASP.NET configuration, e.g. --BotToken=xyz --HeartbeatInterval=500.
    /// </summary>
    public static WebApplication Build(string[] args) {
        var port = args.FirstOrDefault(a => !a.StartsWith('-')) ?? "5080";
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions {
            Args = [.. args.Where(a => a != port)],
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.WebHost.UseUrls($"http://127.0.0.1:{int.Parse(port, CultureInfo.InvariantCulture)}");
        builder.Services.AddSingleton<StandInState>();
        builder.Services.AddSingleton<Gateway>();

        var app = builder.Build();
        var token = app.Configuration["BotToken"] ?? throw new InvalidOperationException("The BotToken setting is missing.");
        var state = app.Services.GetRequiredService<StandInState>();
        var gateway = app.Services.GetRequiredService<Gateway>();

        app.UseWebSockets();
        app.Use(async (context, next) => {
            if (context.Request.Path == "/gateway")
                await gateway.RunAsync(await context.WebSockets.AcceptWebSocketAsync(), token);
            else if (context.Request.Headers.Authorization.ToString() != $"Bot {token}")
                await Json(Error(0, "401: Unauthorized"), 401).ExecuteAsync(context);
            else await next(context);
        });

        app.MapGet("/channels/{id}", (string id) => state.Channel(id) is { } c ? Json(c) : NotFound());

        app.MapPatch("/channels/{id}", async (string id, JsonObject body, HttpRequest request) => {
            var reason = request.Headers["X-Audit-Log-Reason"].FirstOrDefault() is { } r ? Uri.UnescapeDataString(r) : null;
            if (state.UpdateChannel(id, body, reason) is not { } channel) return NotFound();
            await gateway.BroadcastAsync("CHANNEL_UPDATE", channel);
            return Json(channel);
        });

        app.MapPost("/channels/{id}/messages", async (string id, JsonObject body) => {
            if (state.Channel(id) is not { } channel) return NotFound();
            if (StandInState.Str(body["content"]) is not { } content || string.IsNullOrWhiteSpace(content))
                return Json(Error(50006, "Cannot send an empty message"), 400);
            var message = state.CreateMessage(id, content);
            var dispatched = message.DeepClone().AsObject();
            if (channel["guild_id"] is { } guildId) dispatched["guild_id"] = guildId.DeepClone();
            await gateway.BroadcastAsync("MESSAGE_CREATE", dispatched);
            return Json(message);
        });

        app.MapGet("/channels/{id}/messages/pins", (string id, int limit, DateTimeOffset? before) =>
            state.Channel(id) is null ? NotFound() : Json(state.Pins(id, limit, before)));

        app.MapPost("/channels/{id}/invites", (string id, JsonObject body) => {
            if (state.Channel(id) is null) return NotFound();
            var invite = state.CreateInvite(id, (int?)body["max_age"] ?? 86400, (int?)body["max_uses"] ?? 0,
                (bool?)body["temporary"] ?? false, (bool?)body["unique"] ?? false);
            return invite is null ? Json(Error(50003, "Invites need a guild channel"), 400) : Json(invite);
        });

        return app;
    }

    private static JsonObject Error(int code, string message) => new() { ["code"] = code, ["message"] = message };

    private static IResult NotFound() => Json(Error(10003, "Unknown Channel"), 404);

    private static IResult Json(JsonNode node, int status = 200) =>
        Results.Content(node.ToJsonString(Wire), "application/json", Encoding.UTF8, status);
}

/// <summary>
/// The WebSocket gateway: Hello, Identify or Resume, heartbeats, and the requests the client sends,
/// each answered by its dispatch. Sessions outlive their socket so that they can be resumed.
/// </summary>
internal sealed class Gateway(StandInState state, IConfiguration config, IHostApplicationLifetime lifetime) {
    private enum Op { Dispatch = 0, Heartbeat = 1, Identify = 2, PresenceUpdate = 3, VoiceStateUpdate = 4, Resume = 6, InvalidSession = 9, Hello = 10, HeartbeatAck = 11, RequestGuildCounts = 14 }

    private sealed class Session(string id) {
        public string Id { get; } = id;
        public int Sequence;
        public Connection? Connection;
    }

    private sealed class Connection(WebSocket socket) {
        public WebSocket Socket { get; } = socket;
        public SemaphoreSlim SendLock { get; } = new(1, 1);
        public Session? Session;
    }

    private readonly Dictionary<string, Session> _sessions = [];

    public async Task RunAsync(WebSocket socket, string token) {
        var connection = new Connection(socket);
        using var stop = CancellationTokenSource.CreateLinkedTokenSource(lifetime.ApplicationStopping);
        try {
            await SendAsync(connection, Op.Hello, new JsonObject { ["heartbeat_interval"] = config.GetValue("HeartbeatInterval", 41250) });
            while (await ReceiveAsync(socket, stop.Token) is { } text) {
                if (socket.State != WebSocketState.Open) continue; // closing: wait for the client's close
                if (JsonNode.Parse(text) is not JsonObject payload || ReadOpcode(payload["opcode"]) is not { } op) continue;
                var data = payload["data"] as JsonObject;
                if (op is Op.Identify or Op.Resume && StandInState.Str(data?["token"]) != token) {
                    await CloseAsync(connection, (WebSocketCloseStatus)4004, "Authentication failed");
                    stop.CancelAfter(TimeSpan.FromSeconds(5));
                    continue;
                }
                await HandleAsync(connection, op, data ?? []);
            }
            if (socket.State == WebSocketState.CloseReceived) await CloseAsync(connection, WebSocketCloseStatus.NormalClosure, "");
        }
        catch (Exception e) when (e is OperationCanceledException or WebSocketException or JsonException) { }
        finally {
            lock (_sessions)
                if (connection.Session is { } s && s.Connection == connection) s.Connection = null;
        }
    }

    private async Task HandleAsync(Connection connection, Op op, JsonObject data) {
        if (op == Op.Heartbeat) {
            await SendAsync(connection, Op.HeartbeatAck);
            return;
        }
        if (op == Op.Identify) {
            var session = new Session(Guid.NewGuid().ToString("N"));
            Attach(connection, session);
            await DispatchAsync(connection, "READY", new JsonObject { ["session_id"] = session.Id });
            foreach (var guild in state.GuildCreates()) await DispatchAsync(connection, "GUILD_CREATE", guild);
            return;
        }
        if (op == Op.Resume) {
            Session? session;
            lock (_sessions) _sessions.TryGetValue(StandInState.Str(data["session_id"]) ?? "", out session);
            if (session is null) {
                await SendAsync(connection, Op.InvalidSession, false);
                return;
            }
            Attach(connection, session);
            await DispatchAsync(connection, "RESUMED", null);
            return;
        }
        if (connection.Session is null) return; // requests before Identify or Resume are ignored

        var (name, answer) = op switch {
            Op.PresenceUpdate => ("PRESENCE_UPDATE", Pick(data, new JsonObject { ["user"] = state.BotUser }, "status", "mobile", "afk", "custom_status")),
            Op.VoiceStateUpdate => ("VOICE_STATE_UPDATE", Pick(data, new JsonObject { ["user_id"] = state.BotId }, "guild_id", "channel_id", "mute", "deaf", "self_mute", "self_deaf")),
            Op.RequestGuildCounts => ("GUILD_COUNTS_UPDATE", Pick(data, new JsonObject { ["counts"] = GuildCounts(data["guild_ids"]) }, "nonce")),
            _ => (null, null),
        };
        if (name is not null) await DispatchAsync(connection, name, answer);
    }

    /// <summary>Sends a dispatch to every identified connection.</summary>
    public async Task BroadcastAsync(string name, JsonObject data) {
        Connection[] connections;
        lock (_sessions) connections = [.. _sessions.Values.Select(s => s.Connection).OfType<Connection>()];
        foreach (var connection in connections) {
            try { await DispatchAsync(connection, name, data.DeepClone()); }
            catch (Exception) { } // a socket that is going away; its session can resume later
        }
    }

    private JsonArray GuildCounts(JsonNode? guildIds) {
        var counts = new JsonArray();
        foreach (var id in (guildIds as JsonArray ?? []).Select(StandInState.Str).OfType<string>())
            if (state.Counts(id) is { } c)
                counts.Add(new JsonObject { ["guild_id"] = id, ["member_count"] = c.Members, ["online_count"] = c.Online });
        return counts;
    }

    private void Attach(Connection connection, Session session) {
        lock (_sessions) {
            _sessions[session.Id] = session;
            session.Connection = connection;
            connection.Session = session;
        }
    }

    private static JsonObject Pick(JsonObject from, JsonObject into, params string[] keys) {
        foreach (var key in keys)
            if (from[key] is { } value) into[key] = value.DeepClone();
        return into;
    }

    private static Op? ReadOpcode(JsonNode? node) {
        if (node is JsonValue v && v.TryGetValue<int>(out var number)) return (Op)number;
        return Enum.TryParse<Op>(StandInState.Str(node)?.Replace("_", ""), true, out var op) ? op : null;
    }

    private static Task DispatchAsync(Connection connection, string name, JsonNode? data) => SendAsync(connection, Op.Dispatch, data, name);

    /// <summary>Sends one payload; a dispatch takes the session's next sequence number.</summary>
    private static async Task SendAsync(Connection connection, Op opcode, JsonNode? data = null, string? name = null) {
        await connection.SendLock.WaitAsync();
        try {
            var payload = new JsonObject { ["opcode"] = (int)opcode, ["data"] = data };
            if (name is not null) {
                payload["sequence"] = ++connection.Session!.Sequence;
                payload["type"] = name;
            }
            var bytes = Encoding.UTF8.GetBytes(payload.WithoutNulls().ToJsonString(StandInServer.Wire));
            await connection.Socket.SendAsync(bytes, WebSocketMessageType.Text, true, default);
        }
        finally { connection.SendLock.Release(); }
    }

    private static async Task CloseAsync(Connection connection, WebSocketCloseStatus status, string description) {
        await connection.SendLock.WaitAsync();
        try {
            if (connection.Socket.State is WebSocketState.Open or WebSocketState.CloseReceived)
                await connection.Socket.CloseOutputAsync(status, description, default);
        }
        finally { connection.SendLock.Release(); }
    }

    /// <summary>One whole text message, or null once the client has closed.</summary>
    private static async Task<string?> ReceiveAsync(WebSocket socket, CancellationToken cancellationToken) {
        var buffer = new byte[16 * 1024];
        using var message = new MemoryStream();
        ValueWebSocketReceiveResult result;
        do {
            result = await socket.ReceiveAsync(buffer.AsMemory(), cancellationToken);
            if (result.MessageType == WebSocketMessageType.Close) return null;
            message.Write(buffer, 0, result.Count);
        } while (!result.EndOfMessage);
        return Encoding.UTF8.GetString(message.ToArray());
    }
}
