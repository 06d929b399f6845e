/*
 * Loads seed.json from the app's base directory once, in the constructor, and answers the server's
 * reads and writes from those in-memory lists. A missing file throws there. New message ids all
 * come from one counter, so the first is 10001. Guild payloads embed copies of every channel whose
 * guild_id matches. Member counts include every member, while online counts include only members
 * whose status is present and not offline.
 */
using System.Globalization;
using System.Text.Json.Nodes;

namespace Pelrivio.StandIn;

/// <summary>An X-Audit-Log-Reason that a channel edit carried.</summary>
public sealed record AuditReason(string ChannelId, string Reason);

/// <summary>
/// The stand-in's data, in memory, loaded from seed.json. Objects are kept in their wire shape
/// (snake_case JSON); every read and write holds <see cref="Lock"/>, and what leaves it is a copy.
/// </summary>
public sealed class StandInState {
    private readonly List<JsonObject> _users, _guilds, _channels;
    private readonly Dictionary<string, JsonObject> _messages = [];
    private readonly List<(string ChannelId, string MessageId, DateTimeOffset PinnedAt)> _pins = [];
    private readonly List<AuditReason> _auditReasons = [];
    private readonly List<JsonObject> _invites = [];
    private long _nextId = 10_000;

    public object Lock { get; } = new();
    public string BotId { get; }

    public StandInState() {
        var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))!.AsObject();
        BotId = Str(seed["bot_id"])!;
        _users = Objects(seed["users"]);
        _guilds = Objects(seed["guilds"]);
        _channels = Objects(seed["channels"]);
        foreach (var m in Objects(seed["messages"])) _messages[Str(m["id"])!] = m;
        foreach (var p in Objects(seed["pins"]))
            _pins.Add((Str(p["channel_id"])!, Str(p["message_id"])!, DateTimeOffset.Parse(Str(p["pinned_at"])!, CultureInfo.InvariantCulture)));
    }

    /// <summary>The edit reasons recorded so far, oldest first.</summary>
    public IReadOnlyList<AuditReason> AuditReasons { get { lock (Lock) return [.. _auditReasons]; } }

    public JsonObject BotUser { get { lock (Lock) return Copy(_users.First(u => Str(u["id"]) == BotId)); } }

    public JsonObject? Channel(string id) { lock (Lock) return CopyOrNull(_channels.FirstOrDefault(c => Str(c["id"]) == id)); }

    public JsonObject[] GuildCreates() {
        lock (Lock)
            return [.. _guilds.Select(g => new JsonObject {
                ["id"] = Copy(g["id"]), ["name"] = Copy(g["name"]), ["icon"] = Copy(g["icon"]), ["owner_id"] = Copy(g["owner_id"]),
                ["channels"] = new JsonArray([.. _channels.Where(c => Str(c["guild_id"]) == Str(g["id"])).Select(c => (JsonNode)Copy(c))]),
                ["emojis"] = Copy(g["emojis"]) ?? new JsonArray(),
            }.WithoutNulls())];
    }

    /// <summary>Member and online counts of a known guild, from its members' statuses.</summary>
    public (int Members, int Online)? Counts(string guildId) {
        lock (Lock) {
            var guild = _guilds.FirstOrDefault(g => Str(g["id"]) == guildId);
            if (guild is null) return null;
            var members = Objects(guild["members"]);
            return (members.Count, members.Count(m => Str(m["status"]) is { } s && s != "offline"));
        }
    }

    /// <summary>Sets the name and icon that the body gives (null or absent ones stay).</summary>
    public JsonObject? UpdateChannel(string id, JsonObject body, string? reason) {
        lock (Lock) {
            var channel = _channels.FirstOrDefault(c => Str(c["id"]) == id);
            if (channel is null) return null;
            foreach (var key in new[] { "name", "icon" })
                if (body[key] is { } value) channel[key] = Copy(value);
            if (reason is not null) _auditReasons.Add(new AuditReason(id, reason));
            return Copy(channel);
        }
    }

    public JsonObject CreateMessage(string channelId, string content) {
        lock (Lock) {
            var message = new JsonObject {
                ["id"] = (++_nextId).ToString(CultureInfo.InvariantCulture), ["channel_id"] = channelId,
                ["author"] = Copy(_users.First(u => Str(u["id"]) == BotId)), ["content"] = content,
                ["timestamp"] = DateTimeOffset.UtcNow.ToString("o", CultureInfo.InvariantCulture),
                ["mentions"] = new JsonArray(), ["mention_roles"] = new JsonArray(), ["embeds"] = new JsonArray(),
                ["attachments"] = new JsonArray(), ["stickers"] = new JsonArray(), ["flags"] = 0, ["type"] = 0,
            };
            _messages[Str(message["id"])!] = message;
            return Copy(message);
        }
    }

    /// <summary>One page of a channel's pins, newest first, older than <paramref name="before"/> if given.</summary>
    public JsonObject Pins(string channelId, int limit, DateTimeOffset? before) {
        lock (Lock) {
            var older = _pins.Where(p => p.ChannelId == channelId && (before is null || p.PinnedAt < before))
                .OrderByDescending(p => p.PinnedAt).ToList();
            var items = older.Take(limit).Select(p => (JsonNode)new JsonObject {
                ["pinned_at"] = p.PinnedAt.ToString("o", CultureInfo.InvariantCulture), ["message"] = Copy(_messages[p.MessageId]),
            });
            return new JsonObject { ["items"] = new JsonArray([.. items]), ["has_more"] = older.Count > limit };
        }
    }

    /// <summary>A new invite to a guild channel, or an existing one with the same settings unless unique.</summary>
    public JsonObject? CreateInvite(string channelId, int maxAge, int maxUses, bool temporary, bool unique) {
        lock (Lock) {
            var channel = _channels.FirstOrDefault(c => Str(c["id"]) == channelId);
            var guild = _guilds.FirstOrDefault(g => channel is not null && Str(g["id"]) == Str(channel["guild_id"]));
            if (channel is null || guild is null) return null;
            var same = _invites.FirstOrDefault(i => Str(i["channel"]!["id"]) == channelId && (int)i["max_age"]! == maxAge
                && (int)i["max_uses"]! == maxUses && (bool)i["temporary"]! == temporary);
            if (!unique && same is not null) return Copy(same);

            var now = DateTimeOffset.UtcNow;
            var members = Objects(guild["members"]);
            var invite = new JsonObject {
                ["code"] = new string(Random.Shared.GetItems("abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789".AsSpan(), 8)),
                ["guild"] = new JsonObject { ["id"] = Copy(guild["id"]), ["name"] = Copy(guild["name"]), ["icon"] = Copy(guild["icon"]), ["owner_id"] = Copy(guild["owner_id"]) }.WithoutNulls(),
                ["channel"] = Copy(channel), ["inviter"] = Copy(_users.First(u => Str(u["id"]) == BotId)),
                ["created_at"] = now.ToString("o", CultureInfo.InvariantCulture), ["max_age"] = maxAge, ["max_uses"] = maxUses,
                ["uses"] = 0, ["temporary"] = temporary,
                ["expires_at"] = maxAge > 0 ? now.AddSeconds(maxAge).ToString("o", CultureInfo.InvariantCulture) : null,
                ["member_count"] = members.Count, ["presence_count"] = members.Count(m => Str(m["status"]) is { } s && s != "offline"),
            }.WithoutNulls();
            _invites.Add(invite);
            return Copy(invite);
        }
    }

    /// <summary>A JSON string's value, or a number's text; null for null or absent.</summary>
    public static string? Str(JsonNode? node) =>
        node is JsonValue v && v.TryGetValue<string>(out var s) ? s : node?.ToJsonString();

    private static List<JsonObject> Objects(JsonNode? array) => array is JsonArray a ? [.. a.OfType<JsonObject>()] : [];
    private static JsonObject Copy(JsonObject o) => o.DeepClone().AsObject();
    private static JsonObject? CopyOrNull(JsonObject? o) => o?.DeepClone().AsObject();
    private static JsonNode? Copy(JsonNode? n) => n?.DeepClone();
}

internal static class JsonObjectExtensions {
    /// <summary>Drops members whose value is null, since the wire leaves nulls out.</summary>
    public static JsonObject WithoutNulls(this JsonObject o) {
        foreach (var key in o.Where(p => p.Value is null).Select(p => p.Key).ToList()) o.Remove(key);
        return o;
    }
}
