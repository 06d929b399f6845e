/*
 * Connection states with implicit values, from Offline = 0 to Disconnected = 5.
 */
namespace Pelrivio.Gateway;

public enum ConnectionState {
    Offline,
    Connecting,
    Authenticating,
    Connected,
    Reconnecting,
    Disconnected
}
