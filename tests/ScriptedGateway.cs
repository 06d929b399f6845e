/*
 * Runs an in-process ASP.NET Core WebSocket server on a loopback port chosen by the OS. Each
 * accepted socket is handed to the test through an unbounded channel. Tests call StartAsync, point
 * the client at Uri, take connections with NextConnectionAsync, script frames with the Connection
 * helpers, and read client frames with ReceiveAsync. Every request handler stays open until that
 * connection's Done completes, which disposal triggers for connections still queued.
 */
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Pelrivio.Gateway.Model;

namespace Pelrivio.Tests;

/// <summary>
/// A WebSocket server whose every frame the test writes by hand, for the gateway's error paths.
/// </summary>
public sealed class ScriptedGateway : IAsyncDisposable {
    private readonly WebApplication _app;
    private readonly Channel<Connection> _connections = Channel.CreateUnbounded<Connection>();

    private ScriptedGateway() {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the OS pick a free port; the real address is only known after start.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.UseWebSockets();
        // The handler awaits Done because returning would end the request and close the socket
        // before the test has scripted anything.
        _app.Run(async context => {
            var connection = new Connection(await context.WebSockets.AcceptWebSocketAsync());
            _connections.Writer.TryWrite(connection);
            await connection.Done.Task;
        });
    }

    /// <summary>
    /// Only valid after StartAsync has bound the port; "http" becomes "ws" in the bound address.
    /// </summary>
    public Uri Uri => new(_app.Urls.First().Replace("http", "ws"));

    public static async Task<ScriptedGateway> StartAsync() {
        var gateway = new ScriptedGateway();
        await gateway._app.StartAsync();
        return gateway;
    }

    /// <summary>
    /// The ten-second limit makes a client that never connects fail the test instead of hanging it.
    /// </summary>
    public Task<Connection> NextConnectionAsync() => _connections.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(10));

    public async ValueTask DisposeAsync() {
        // Completes Done only for connections the test never took from the channel, so their
        // handlers can return and the app can shut down.
        while (_connections.Reader.TryRead(out var connection))
            connection.Done.TrySetResult();
        await _app.DisposeAsync();
    }

    public sealed class Connection(WebSocket socket) {
        internal readonly TaskCompletionSource Done = new();

        public Task SendAsync(string json) => socket.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, default);

        /// <summary>
        /// The spaces between the closing braces keep the literal braces apart from the $$
        /// interpolation closer.
        /// </summary>
        public Task HelloAsync(int interval) => SendAsync($$"""{"opcode":10,"data":{"heartbeat_interval":{{interval}} } }""");

        public Task DispatchAsync(string type, int sequence, string data) =>
            SendAsync($$"""{"opcode":0,"sequence":{{sequence}},"type":"{{type}}","data":{{data}}}""");

        /// <summary>
        /// The data of the client's next frame with this opcode; frames with other opcodes are skipped.
        /// </summary>
        public async Task<JsonElement> ReceiveAsync(GatewayOpCode opcode) {
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            while (true) {
                // Each pass reads one whole message into a 64 KiB buffer, looping until
                // EndOfMessage.
                var buffer = new byte[64 * 1024];
                var count = 0;
                WebSocketReceiveResult result;
                do {
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, count, buffer.Length - count), timeout.Token);
                    count += result.Count;
                } while (!result.EndOfMessage);
                var frame = JsonDocument.Parse(buffer.AsMemory(0, count)).RootElement;
                if ((GatewayOpCode)frame.GetProperty("opcode").GetInt32() == opcode)
                    return frame.TryGetProperty("data", out var data) ? data : default;
            }
        }

        /// <summary>
        /// Sends the close frame with the given status without waiting for the client's close. The
        /// int is cast, so any status code can be scripted.
        /// </summary>
        public Task CloseAsync(int status) => socket.CloseOutputAsync((WebSocketCloseStatus)status, "scripted close", default);
    }
}
