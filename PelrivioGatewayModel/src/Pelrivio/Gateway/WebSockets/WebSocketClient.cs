using System.Buffers;
using System.Net.WebSockets;

namespace Pelrivio.Gateway.WebSockets;

/// <summary>
/// Turns payloads into WebSocket messages and back.
/// </summary>
public interface IWebSocketProtocol<TPayload> {
    byte[] Serialize(TPayload payload);

    TPayload Deserialize(ReadOnlySpan<byte> message);
}

public sealed class WebSocketClientConfig {
    /// <summary>
    /// How many bytes one receive asks for; longer messages take several.
    /// </summary>
    public int ReceiveBufferSize { get; init; } = 16 * 1024;
}

/// <summary>
/// Thrown by ReceiveAsync when the server closes the connection.
/// </summary>
public sealed class GatewayCloseException(WebSocketCloseStatus? closeStatus, string? closeStatusDescription)
    : Exception($"The server closed the connection: {closeStatus} {closeStatusDescription}") {
    public WebSocketCloseStatus? CloseStatus { get; } = closeStatus;
    public string? CloseStatusDescription { get; } = closeStatusDescription;
}

/// <summary>
/// One text WebSocket at a time. Sends (and the close) are serialised, so callers on several
/// threads never interleave frames; one receive runs at a time.
/// </summary>
public sealed class WebSocketClient<TProtocol, TPayload>(TProtocol protocol, WebSocketClientConfig config)
    where TProtocol : IWebSocketProtocol<TPayload> {
    private readonly SemaphoreSlim _sendLock = new(1, 1);
    private ClientWebSocket _socket = new();

    /// <summary>
    /// Drops the current socket for a new one, since a closed socket cannot connect again.
    /// </summary>
    public void ResetSocket() {
        _socket.Dispose();
        _socket = new ClientWebSocket();
    }

    public Task ConnectAsync(Uri uri, CancellationToken cancellationToken) => _socket.ConnectAsync(uri, cancellationToken);

    public async Task<TPayload> ReceiveAsync(CancellationToken cancellationToken) {
        var message = new ArrayBufferWriter<byte>(config.ReceiveBufferSize);
        ValueWebSocketReceiveResult result;
        do {
            result = await _socket.ReceiveAsync(message.GetMemory(config.ReceiveBufferSize), cancellationToken);
            if (result.MessageType == WebSocketMessageType.Close)
                throw new GatewayCloseException(_socket.CloseStatus, _socket.CloseStatusDescription);
            message.Advance(result.Count);
        } while (!result.EndOfMessage);

        return protocol.Deserialize(message.WrittenSpan);
    }

    public async Task SendAsync(TPayload payload, CancellationToken cancellationToken) {
        var message = protocol.Serialize(payload);
        await _sendLock.WaitAsync(cancellationToken);
        try {
            await _socket.SendAsync(message, WebSocketMessageType.Text, true, cancellationToken);
        }
        finally {
            _sendLock.Release();
        }
    }

    /// <summary>
    /// Sends the close frame without waiting for the server's, so it is safe while a receive is
    /// pending. A socket that is not open is left as it is.
    /// </summary>
    public async Task DisconnectAsync(WebSocketCloseStatus status, string description, CancellationToken cancellationToken) {
        await _sendLock.WaitAsync(cancellationToken);
        try {
            if (_socket.State is WebSocketState.Open or WebSocketState.CloseReceived)
                await _socket.CloseOutputAsync(status, description, cancellationToken);
        }
        finally {
            _sendLock.Release();
        }
    }
}
