using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.WebSockets;

namespace Pelrivio.Gateway;

public sealed class GatewayConfig {
    public WebSocketClientConfig WebSocketClientConfig { get; init; } = new();

    /// <summary>
    /// Sent with Identify as the client's properties.
    /// </summary>
    public Dictionary<string, string> DeviceProperties { get; init; } = new() {
        ["os"] = Environment.OSVersion.Platform.ToString(),
        ["browser"] = "Pelrivio",
        ["device"] = "Pelrivio"
    };

    /// <summary>
    /// Dispatch names the server is asked not to send.
    /// </summary>
    public string[] IgnoredGatewayEvents { get; init; } = [];

    /// <summary>
    /// The presence sent with Identify; null sends none.
    /// </summary>
    public PresenceUpdate? DefaultPresence { get; init; }
}
