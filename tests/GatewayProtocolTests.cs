using System.Text;
using System.Text.Json;
using Pelrivio.Core;
using Pelrivio.Core.Credentials;
using Pelrivio.Gateway;
using Pelrivio.Gateway.Model;
using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.Model.Data.Channel;
using Pelrivio.Gateway.Model.Data.Channel.Message;
using Pelrivio.Gateway.Model.Data.Guild;
using Pelrivio.Gateway.Model.Data.Voice;
using Pelrivio.Dto.Users;

namespace Pelrivio.Tests;

public class GatewayProtocolTests {
    private readonly FluxerJsonProtocol _protocol = new(new FluxerConfig {
        CredentialProvider = () => Task.FromResult<ITokenCredentials>(new TokenCredentials("t"))
    });

    private GatewayPayload Read(string json) => _protocol.Deserialize(Encoding.UTF8.GetBytes(json));

    private JsonElement Write(GatewayPayload payload) => JsonDocument.Parse(_protocol.Serialize(payload)).RootElement;

    [Fact]
    public void Smoke() {
        Assert.Equal(41250, Assert.IsType<HelloPayloadData>(Read("""{"opcode":10,"data":{"heartbeat_interval":41250}}""").Data).HeartbeatInterval);
        Assert.True(Assert.IsType<bool>(Read("""{"opcode":"INVALID_SESSION","data":true}""").Data));
        var ban = Assert.IsType<GatewayBanData>(Read("""{"opcode":0,"type":"GUILD_BAN_ADD","sequence":3,"data":{"guild_id":"5","user":{"id":7}}}""").Data);
        Assert.Equal(7UL, ban.User.Id.Value);
        var emoji = Assert.IsType<GatewayEmojiUpdate>(Read("""{"opcode":0,"type":"GUILD_EMOJIS_UPDATE","data":{"guild_id":"5","emojis":[{"id":"1","name":"a","animated":false}]}}""").Data);
        Assert.Single(emoji.Emojis);
        var typing = Assert.IsType<GatewayTypingStart>(Read("""{"opcode":0,"type":"TYPING_START","data":{"channel_id":"5","user_id":"1","timestamp":1700000000000}}""").Data);
        Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000000), typing.Timestamp);
        var msg = Assert.IsType<GatewayMessage>(Read("""{"opcode":0,"type":"MESSAGE_CREATE","data":{"id":"9","channel_id":"5","author":{"id":"1","username":"u"},"content":"hi","timestamp":"2024-01-01T00:00:00Z","guild_id":"3"}}""").Data);
        Assert.Equal("hi", msg.Content);
        var w = Write(new GatewayPayload(GatewayOpCode.Identify, new IdentifyPayloadData("tok", new() { ["os"] = "x" }, [], new PresenceUpdate(UserStatus.Idle, true, false))));
        Console.WriteLine(w.GetRawText());
        Console.WriteLine(Write(new GatewayPayload(GatewayOpCode.Heartbeat, (int?)null)).GetRawText());
        Console.WriteLine(Write(new GatewayPayload(GatewayOpCode.Heartbeat, (int?)5)).GetRawText());
        Console.WriteLine(Write(new GatewayPayload(GatewayOpCode.RequestGuildCounts, new GuildMemberCountRequest([1, 2], "n"))).GetRawText());
        Console.WriteLine(JsonSerializer.Serialize(ban, _protocol.Options));
        Console.WriteLine(JsonSerializer.Serialize(emoji, _protocol.Options));
        foreach (var t in EventNamePayloadClassMap.PayloadTypes.Values) if (t != null) _protocol.Options.GetTypeInfo(t);
    }
}
