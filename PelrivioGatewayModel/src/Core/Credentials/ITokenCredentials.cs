namespace Pelrivio.Core.Credentials;

public interface ITokenCredentials {
    string Token { get; }

    /// <summary>
    /// False when the token cannot be sent at all, so nothing connects.
    /// </summary>
    bool Validate();
}

/// <summary>
/// A bot token given as it is.
/// </summary>
public sealed record TokenCredentials(string Token) : ITokenCredentials {
    public bool Validate() => !string.IsNullOrWhiteSpace(Token);
}
