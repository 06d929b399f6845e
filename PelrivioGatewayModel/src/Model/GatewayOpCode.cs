/*
 * Gateway opcodes with explicit wire values; no member has the value 5, 12 or 13.
 */
namespace Pelrivio.Gateway.Model;

public enum GatewayOpCode {
    Dispatch = 0,
    Heartbeat = 1,
    Identify = 2,
    PresenceUpdate = 3,
    VoiceStateUpdate = 4,
    Resume = 6,
    Reconnect = 7,
    RequestGuildMembers = 8,
    InvalidSession = 9,
    Hello = 10,
    HeartbeatAck = 11,
    RequestGuildCounts = 14
}
