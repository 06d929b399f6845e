/*
 * Tests for the JSON gateway protocol. They check that incoming frames become typed data objects
 * chosen by opcode and, for dispatches, by event name, and that opcodes are accepted as numbers or
 * names. They check that outgoing payloads use snake_case names with ids written as strings, and
 * that every mapped event payload type has serializer metadata. ReadData and Write wrap the shared
 * protocol's Deserialize and Serialize so each assertion looks at either the typed object or the
 * JSON actually produced.
 */
using System.Text;
using System.Text.Json;
using Pelrivio.Core;
using Pelrivio.Core.Credentials;
using Pelrivio.Dto.Users;
using Pelrivio.Gateway;
using Pelrivio.Gateway.Model;
using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.Model.Data.Channel;
using Pelrivio.Gateway.Model.Data.Channel.Message;
using Pelrivio.Gateway.Model.Data.Guild;

namespace Pelrivio.Tests;

public class GatewayProtocolTests {
    /// <summary>
    /// xUnit creates a new class instance per test, so each test gets its own protocol built from a
    /// config whose credential provider returns a fixed token.
    /// </summary>
    private readonly FluxerJsonProtocol _protocol = new(new FluxerConfig {
        CredentialProvider = () => Task.FromResult<ITokenCredentials>(new TokenCredentials("t"))
    });

    /// <summary>
    /// Encodes the text as UTF-8 and keeps only Data, so tests can assert on the runtime type the
    /// protocol picked.
    /// </summary>
    private object? ReadData(string json) => _protocol.Deserialize(Encoding.UTF8.GetBytes(json)).Data;

    /// <summary>
    /// Parses the serialized bytes back into a JsonElement, so assertions see the real wire
    /// property names rather than C# member names.
    /// </summary>
    private JsonElement Write(GatewayOpCode opcode, object? data) =>
        JsonDocument.Parse(_protocol.Serialize(new GatewayPayload(opcode, data))).RootElement;

    [Fact]
    public void IncomingDataIsTypedByOpcodeAndEventName() {
        Assert.Equal(41250, Assert.IsType<HelloPayloadData>(ReadData("""{"opcode":10,"data":{"heartbeat_interval":41250}}""")).HeartbeatInterval);
        // Opcode 9 given by name still yields a bare boolean, not a wrapper object.
        Assert.True(Assert.IsType<bool>(ReadData("""{"opcode":"INVALID_SESSION","data":true}""")));
        Assert.False(Assert.IsType<bool>(ReadData("""{"opcode":9,"data":false}""")));

        // guild_id is a JSON number while channel_id is a string; both must read into ids, giving
        // GuildId 3 and ChannelId 5.
        var message = Assert.IsType<GatewayMessage>(ReadData("""{"opcode":0,"sequence":4,"type":"MESSAGE_CREATE","data":{"id":"9","channel_id":"5","guild_id":3,"author":{"id":"1","username":"u"},"content":"hi","timestamp":"2024-01-01T00:00:00+00:00"}}"""));
        Assert.Equal(("hi", 5UL, 3UL, "u"), (message.Content, message.ChannelId.Value, message.GuildId?.Value, message.Author.Username));

        var ban = Assert.IsType<GatewayBanData>(ReadData("""{"opcode":0,"type":"GUILD_BAN_ADD","data":{"guild_id":"5","user":{"id":"7"}}}"""));
        Assert.Equal((5UL, 7UL), (ban.GuildId.Value, ban.User.Id.Value));

        var emojis = Assert.IsType<GatewayEmojiUpdate>(ReadData("""{"opcode":0,"type":"GUILD_EMOJIS_UPDATE","data":{"guild_id":"5","emojis":[{"id":"8","name":"party","animated":true}]}}"""));
        Assert.Equal(("party", true), (Assert.Single(emojis.Emojis).Name, emojis.Emojis[0].Animated));

        // The typing timestamp arrives as Unix milliseconds and must become the matching
        // DateTimeOffset.
        var typing = Assert.IsType<GatewayTypingStart>(ReadData("""{"opcode":0,"type":"TYPING_START","data":{"channel_id":"5","user_id":"1","timestamp":1700000000123}}"""));
        Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000123), typing.Timestamp);
    }

    [Fact]
    public void OpcodeIsReadFromItsNumberOrItsName() {
        Assert.Equal(GatewayOpCode.HeartbeatAck, _protocol.Deserialize("""{"opcode":11}"""u8).Opcode);
        Assert.Equal(GatewayOpCode.HeartbeatAck, _protocol.Deserialize("""{"opcode":"HEARTBEAT_ACK"}"""u8).Opcode);
        // The name is accepted in both the upper snake form and the enum member spelling.
        Assert.Equal(GatewayOpCode.Reconnect, _protocol.Deserialize("""{"opcode":"Reconnect"}"""u8).Opcode);
    }

    [Fact]
    public void OutgoingPayloadsAreSnakeCaseWithIdsAsStrings() {
        var identify = Write(GatewayOpCode.Identify, new IdentifyPayloadData("tok", new() { ["os"] = "linux" }, ["TYPING_START"],
            new PresenceUpdate(UserStatus.Idle, Mobile: true, Afk: false)));
        Assert.Equal(2, identify.GetProperty("opcode").GetInt32());
        var data = identify.GetProperty("data");
        Assert.Equal("tok", data.GetProperty("token").GetString());
        Assert.Equal("linux", data.GetProperty("properties").GetProperty("os").GetString());
        Assert.Equal("TYPING_START", data.GetProperty("ignored_events")[0].GetString());
        Assert.True(data.GetProperty("presence").GetProperty("mobile").GetBoolean());
        Assert.False(data.GetProperty("presence").GetProperty("afk").GetBoolean());

        // Integer heartbeat data is written as a JSON number.
        Assert.Equal(5, Write(GatewayOpCode.Heartbeat, 5).GetProperty("data").GetInt32());
        // Null data drops the data property entirely instead of writing null.
        Assert.False(Write(GatewayOpCode.Heartbeat, null).TryGetProperty("data", out _));

        var presence = Write(GatewayOpCode.PresenceUpdate, new PresenceUpdate(UserStatus.Dnd, Mobile: false, Afk: true, new CustomStatus("away"))).GetProperty("data");
        Assert.Equal((false, true, "away"), (presence.GetProperty("mobile").GetBoolean(), presence.GetProperty("afk").GetBoolean(),
            presence.GetProperty("custom_status").GetProperty("text").GetString()));

        var counts = Write(GatewayOpCode.RequestGuildCounts, new GuildMemberCountRequest([1000], "n")).GetProperty("data");
        // The guild id 1000 must be written as the string "1000".
        Assert.Equal("1000", counts.GetProperty("guild_ids")[0].GetString());
    }

    [Fact]
    public void EveryEventPayloadTypeHasMetadata() {
        // Entries with a null type are skipped; the event name is the failure message, so a
        // missing type is named in the output.
        foreach (var (name, type) in EventNamePayloadClassMap.PayloadTypes) {
            if (type is not null)
                Assert.True(_protocol.Options.TryGetTypeInfo(type, out _), name);
        }
    }
}
