using Pelrivio.Core.Credentials;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Pelrivio.Core;

/// <summary>
/// What every client needs: the credentials, the logging and the server to talk to. No host is
/// built in, so ApiUri and GatewayUri must be set to reach a server.
/// </summary>
public sealed class FluxerConfig {
    public required Func<Task<ITokenCredentials>> CredentialProvider { get; init; }

    public ILoggerFactory LoggerFactory { get; init; } = NullLoggerFactory.Instance;

    /// <summary>
    /// The REST API's base address, such as http://127.0.0.1:5000/.
    /// </summary>
    public Uri? ApiUri { get; init; }

    /// <summary>
    /// The gateway's WebSocket address, such as ws://127.0.0.1:5000/gateway.
    /// </summary>
    public Uri? GatewayUri { get; init; }
}
