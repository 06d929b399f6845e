/*
 * Keeps one gateway WebSocket session alive: it connects, answers Hello by starting a heartbeat
 * timer and sending Identify or Resume, then reads payloads in a loop and routes each one by
 * opcode. Dispatch payloads are looked up by event name in a per-instance table of handler
 * containers, and the public events below only add or remove delegates in those containers.
 * SessionId, the last sequence number and the connection state are shared between the receive
 * loop, the heartbeat timer thread and the Ready and Resumed handlers registered in the
 * constructor. A connection ends when the state moves to Disconnected, which cancels the current
 * connection token; the outer loop then stops the heartbeat and reconnects while the caller's
 * token is not cancelled. Latency is measured by pairing each sent heartbeat with the next
 * acknowledgement in first-in, first-out order.
 */
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using Pelrivio.Core;
using Pelrivio.Core.Credentials;
using Pelrivio.Core.Events;
using Pelrivio.Core.Types;
using Pelrivio.Dto.Channels;
using Pelrivio.Dto.Channels.Text.Messages;
using Pelrivio.Dto.Guilds;
using Pelrivio.Dto.Guilds.AuditLog;
using Pelrivio.Dto.SavedMedia;
using Pelrivio.Dto.Users;
using Pelrivio.Dto.Users.GuildSettings;
using Pelrivio.Dto.Users.Relationships;
using Pelrivio.Dto.Users.Settings;
using Pelrivio.Gateway.Model;
using Pelrivio.Gateway.Model.Data;
using Pelrivio.Gateway.Model.Data.Channel;
using Pelrivio.Gateway.Model.Data.Channel.Message;
using Pelrivio.Gateway.Model.Data.Channel.Reaction;
using Pelrivio.Gateway.Model.Data.Guild;
using Pelrivio.Gateway.Model.Data.Guild.Roles;
using Pelrivio.Gateway.Model.Data.User;
using Pelrivio.Gateway.Model.Data.Voice;
using Pelrivio.Gateway.WebSockets;
using Microsoft.Extensions.Logging;

namespace Pelrivio.Gateway;

public sealed partial class GatewayClient {
    private readonly ILogger _logger;
    private readonly GatewayConfig _config;
    private readonly FluxerConfig _fluxerConfig;

    private readonly WebSocketClient<FluxerJsonProtocol, GatewayPayload> _client;

    /// <summary>
    /// One handler container per dispatch event name, built once per client by calling each factory
    /// in the constructor table. The dictionary never changes after construction; subscribing and
    /// unsubscribing change only the contents of a container, so every event name used below must
    /// be a key of that table or the indexer throws KeyNotFoundException.
    /// </summary>
    private readonly FrozenDictionary<string, IHandlerContainer> _eventHandlers = EventNamePayloadClassMap.HandlerContainerConstructorTable
        .ToFrozenDictionary(k => k.Key, v => v.Value());

    /// <summary>
    /// Sequence of the most recent Dispatch payload, null until the first one arrives; it is sent
    /// as the heartbeat data and as the Resume position.
    /// </summary>
    private int? _lastSequence;
    /// <summary>
    /// Loaded by RunAsync; LoginAsync reads it with a null-forgiving operator, so Hello can only be
    /// handled after RunAsync has set it.
    /// </summary>
    private ITokenCredentials? _credentials;

    /// <summary>
    /// Set from the Ready payload and cleared only by a disconnect that invalidates the session;
    /// LoginAsync sends Resume while it is non-null and Identify otherwise.
    /// </summary>
    public string? SessionId { get; private set; }

    /// <summary>
    /// Cancellation token for the current connection. Used to cancel any active reconnections
    /// </summary>
    private CancellationTokenSource? _connectionTokenSource;

    /// <summary>
    /// Backing field; assign through the property so that listeners are notified.
    /// </summary>
    private ConnectionState _connectionState;

    /// <summary>
    /// Every assignment raises ConnectionStateChanged, even when the value is unchanged, and the
    /// handlers run synchronously on whichever thread made the assignment, which may be the receive
    /// loop or the heartbeat timer thread.
    /// </summary>
    public ConnectionState ConnectionState {
        get => _connectionState;
        private set {
            _connectionState = value;
            ConnectionStateChanged?.Invoke(value);
        }
    }

    public event Action<ConnectionState>? ConnectionStateChanged;

    /// <summary>
    /// Falls back to a default GatewayConfig when none is given and creates the logger from the
    /// config's LoggerFactory.
    /// </summary>
    public GatewayClient(FluxerConfig config, GatewayConfig? gatewayConfig = null) : this(
        gatewayConfig ?? new GatewayConfig(), config, config.LoggerFactory.CreateLogger<GatewayClient>()) {
    }

    /// <summary>
    /// HandlePayloadAsync and InitializeClientHeartbeat expect payload Data from this client to be
    /// a typed object such as HelloPayloadData or a boxed bool, not raw JSON.
    /// </summary>
    public GatewayClient(GatewayConfig config, FluxerConfig fluxerConfig, ILogger logger) {
        _logger = logger;
        // Use our JSON-based protocol with WebSocketClient
        _client = new WebSocketClient<FluxerJsonProtocol, GatewayPayload>(
            new FluxerJsonProtocol(fluxerConfig),
            config.WebSocketClientConfig
        );
        _config = config;
        _fluxerConfig = fluxerConfig;

        // Ready and Resumed are subscribed through the same handler containers as user code; they
        // store the session for later resumes and mark the connection as Connected, which ends the
        // Authenticating state that LoginAsync entered.
        Ready += async r => {
            SessionId = r.SessionId;
            ConnectionState = ConnectionState.Connected;
            Log.Connected(_logger);
        };
        Resumed += async () => {
            ConnectionState = ConnectionState.Connected;
            Log.Connected(_logger);
        };
        // Entering Reconnecting or Disconnected cancels the current connection token, so a
        // DisconnectAsync call from the heartbeat thread also interrupts the loop while it waits
        // in ReceiveAsync; the loop then catches OperationCanceledException and reconnects.
        ConnectionStateChanged += state => {
            Log.ConnectionStateChanged(_logger, state);
            if (ConnectionState is ConnectionState.Reconnecting or ConnectionState.Disconnected) {
                _connectionTokenSource?.Cancel();
            }
        };
    }

    public async Task RunAsync(Uri endpoint, CancellationToken cancellationToken = default) {
        // LoopAsync sets Connecting at once, so after any run the state is no longer Offline and a
        // second call on the same instance throws.
        if (ConnectionState != ConnectionState.Offline)
            throw new InvalidOperationException("GatewayClient is already running.");

        _credentials = await _fluxerConfig.CredentialProvider();
        // When the credentials fail validation, it returns without connecting and without changing
        // the state, so the call can be repeated.
        if (!_credentials.Validate())
            return;

        // Replaces any query already on the endpoint with the version and encoding parameters;
        // host and path are kept.
        endpoint = new UriBuilder(endpoint) { Query = "v=1&encoding=json" }.Uri;
        await LoopAsync(endpoint, cancellationToken);
    }

    private async Task LoopAsync(Uri instanceEndpoint, CancellationToken cancellationToken) {
        ConnectionState = ConnectionState.Connecting;

        // Each pass is one connection attempt; the loop ends only when the caller's token is
        // cancelled.
        while (!cancellationToken.IsCancellationRequested) {
            _client.ResetSocket();
            try {
                // The linked source is cancelled either by the caller's token or by the
                // state-change handler, so one connection can be torn down without stopping the
                // whole loop.
                using var connectionTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                var connectionCancellationToken = connectionTokenSource.Token;
                _connectionTokenSource = connectionTokenSource;
                
                await _client.ConnectAsync(instanceEndpoint, connectionCancellationToken);

                // The inner loop ends normally only when DisconnectAsync sets Disconnected; every
                // other exit goes through one of the catches below.
                while (ConnectionState != ConnectionState.Disconnected) {
                    var gatewayPayload = await _client.ReceiveAsync(connectionCancellationToken);
                    await HandlePayloadAsync(gatewayPayload, connectionCancellationToken);
                }
            }
            catch (GatewayCloseException ex) when (ex.CloseStatus is { } closeStatus && ((int)closeStatus == 4004 || (int)closeStatus is >= 4010 and <= 4012)) {
                // Close codes 4004 and 4010 through 4012 are not retried: the process exits with
                // the close code as its exit status. Every other close code is logged by the next
                // catch and the loop reconnects.
                Log.GatewayConnectionClosedPermanently(_logger, ex, ex.CloseStatus, ex.CloseStatusDescription);
                Environment.Exit((int)ex.CloseStatus.Value);
            }
            catch (GatewayCloseException ex) {
                Log.GatewayConnectionClosed(_logger, ex.CloseStatus, ex.CloseStatusDescription);
            }
            catch (WebSocketException ex) {
                Log.WebSocketException(_logger, ex);
            }
            catch (OperationCanceledException) {
                // Cancellation from the caller or from a state change lands here; when it came
                // from the caller, the while condition then ends the loop.
                Log.ConnectionCancelled(_logger);
            }
            catch (Exception ex) {
                // Any other failure, including exceptions thrown while handling a payload, is
                // logged and followed by a reconnect.
                Log.GatewayPayloadException(_logger, ex);
            }
            finally {
                // Cleared after the using block has disposed the source, so the state change below
                // does not call Cancel on a disposed CancellationTokenSource, which would throw
                // ObjectDisposedException.
                _connectionTokenSource = null;
            }

            // Stops the old timer before reconnecting so it cannot send heartbeats or judge
            // timeouts across connections; the next Hello starts a new one.
            StopHeartbeat();
            // This assignment also runs the state-change handler, which now finds no connection
            // source to cancel.
            ConnectionState = ConnectionState.Reconnecting;
        }
    }

    private async Task HandlePayloadAsync(GatewayPayload payload, CancellationToken cancellationToken) {
        // The null-conditional makes a null payload select the null case, where it is ignored.
        switch (payload?.Opcode) {
            case GatewayOpCode.Dispatch:
                // Recorded before the handlers run, so a heartbeat or Resume sent afterwards
                // reports this dispatch as seen.
                _lastSequence = payload.Sequence;
                // Dispatch payloads are expected to carry an event name; the data is passed on
                // without a type check here.
                HandleDispatch(payload.Type!, payload.Data);
                break;
            case GatewayOpCode.HeartbeatAck:
                Log.ServerAcknowledgedHeartbeat(_logger);
                AcknowledgeHeartbeatResponse();
                break;
            case GatewayOpCode.Heartbeat:
                Log.ServerRequestedHeartbeat(_logger);
                // The server's request is answered at once on the thread pool and the timer is
                // rescheduled; see RequestHeartbeat.
                RequestHeartbeat();
                break;
            case GatewayOpCode.Hello:
                // The heartbeat starts before the login is sent, so beats continue while waiting
                // for Ready or Resumed.
                InitializeClientHeartbeat(payload.Data);
                await LoginAsync(cancellationToken);
                break;
            case GatewayOpCode.Reconnect:
                Log.ServerRequestedReconnect(_logger);
                // The session is kept, so after the loop reconnects and receives Hello, LoginAsync
                // sends Resume.
                await DisconnectAsync(WebSocketCloseStatus.NormalClosure, "Requested by server", false, cancellationToken);
                break;
            case GatewayOpCode.InvalidSession:
                Log.ServerInvalidatedSession(_logger);
                // The data says whether the session can be resumed. A boxed true keeps SessionId
                // and leads to Resume; false, null or any non-bool value clears it, so the next
                // login sends Identify.
                await DisconnectAsync(WebSocketCloseStatus.NormalClosure, "Requested by server", !(payload.Data as bool? ?? false), cancellationToken);
                break;
            case null:
                break;
            // RequestGuildMembers is not expected from the server, so it is logged like any
            // unknown opcode.
            case GatewayOpCode.RequestGuildMembers:
            default:
                Log.UnexpectedOpCode(_logger, payload.Opcode);
                break;
        }
    }

    public async Task UpdatePresenceAsync(UserStatus status, bool? afk = null, bool? mobile = null, CustomStatus? customStatus = null, CancellationToken cancellationToken = default) {
        // Passes mobile before afk to PresenceUpdate, the reverse of this method's parameter
        // order.
        await _client.SendAsync(new GatewayPayload(GatewayOpCode.PresenceUpdate, new PresenceUpdate(status, mobile, afk, customStatus)), cancellationToken);
    }

    [Obsolete("Use UpdatePresenceAsync(UserStatus, bool?, bool?, CustomStatus?) instead.")]
    public async Task UpdatePresenceAsync(PresenceUpdate data, CancellationToken cancellationToken = default) {
        await _client.SendAsync(new GatewayPayload(GatewayOpCode.PresenceUpdate, data), cancellationToken);
    }

    public async Task UpdateVoiceStateAsync(UpdateVoiceState data, CancellationToken cancellationToken = default) {
        await _client.SendAsync(new GatewayPayload(GatewayOpCode.VoiceStateUpdate, data), cancellationToken);
    }

    public Task RequestPresenceCountAsync(Snowflake[] guildIds, string? nonce = null, CancellationToken cancellationToken = default) {
        // Returns the send task directly; the counts come back through GuildMemberCountUpdate and
        // are matched by nonce in GetPresenceCountAsync.
        return _client.SendAsync(new GatewayPayload(GatewayOpCode.RequestGuildCounts, new GuildMemberCountRequest(guildIds, nonce)), cancellationToken);
    }

    /// <summary>
    /// Turns the request and its dispatch reply into one awaitable call. The handler is subscribed
    /// before sending so a fast reply cannot be missed, and it unsubscribes itself on the first
    /// event whose nonce matches; events for other requests are ignored, so concurrent calls do not
    /// take each other's results.
    /// </summary>
    public async Task<GuildMemberCount[]> GetPresenceCountAsync(Snowflake[] guildIds, CancellationToken cancellationToken = default) {
        // Generate a random nonce to correlate this request/response
        var nonce = Guid.NewGuid().ToString();
        var tcs = new TaskCompletionSource<GuildMemberCount[]>();
        
        // Subscribe to the response event
        GuildMemberCountUpdate += OnGuildMemberCountsUpdate;
        
        try {
            await RequestPresenceCountAsync(guildIds, nonce, cancellationToken);
        }
        catch {
            // No reply comes for a request that was not sent.
            GuildMemberCountUpdate -= OnGuildMemberCountsUpdate;
            throw;
        }

        return await tcs.Task;

        // Handler to capture the response
        Task OnGuildMemberCountsUpdate(GuildMemberCountsUpdate arg) {
            // The nonce is a new GUID string for each call, so only the reply to this call
            // matches.
            if (arg.Nonce != nonce)
                return Task.CompletedTask; // Ignore events that don't match our request

            GuildMemberCountUpdate -= OnGuildMemberCountsUpdate;
            // A reply with null Counts yields an empty array. The handler runs on the thread-pool
            // task that HandleDispatch starts.
            tcs.SetResult(arg.Counts ?? []);
            
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Called on each Hello. For example, the first connection has no SessionId and sends Identify
    /// with the token, device properties, ignored events and default presence; after Ready has set
    /// SessionId, a reconnect sends Resume with the token, SessionId and _lastSequence.
    /// </summary>
    private async Task LoginAsync(CancellationToken cancellationToken) {
        // Stays Authenticating until Ready or Resumed moves it to Connected.
        ConnectionState = ConnectionState.Authenticating;

        var identifyOrResume = SessionId == null
            ? new GatewayPayload(GatewayOpCode.Identify, new IdentifyPayloadData(_credentials!.Token, _config.DeviceProperties, _config.IgnoredGatewayEvents, _config.DefaultPresence))
            : new GatewayPayload(GatewayOpCode.Resume, new ResumePayloadData(_credentials!.Token, SessionId, _lastSequence));

        await _client.SendAsync(identifyOrResume, cancellationToken);
    }

    /// <summary>
    /// invalidateSession clears SessionId before closing, so the next login identifies from scratch
    /// instead of resuming.
    /// </summary>
    private async Task DisconnectAsync(WebSocketCloseStatus status, string description, bool invalidateSession, CancellationToken cancellationToken = default) {
        if (invalidateSession) {
            SessionId = null;
        }

        await _client.DisconnectAsync(status, description, cancellationToken);

        // Disconnected ends the inner receive loop and, through the state-change handler, cancels
        // the connection token; the outer loop then reconnects.
        ConnectionState = ConnectionState.Disconnected;
    }

    #region IntegrationEvents

    /// <summary>
    /// Each event forwards add and remove to the container stored under its dispatch name; the
    /// delegate's payload type must match that container's type or the cast in GetHandlerContainer
    /// throws InvalidCastException.
    /// </summary>
    public event Func<ReadyPayload, Task>? Ready {
        add => InsertHandler("READY", value);
        remove => RemoveHandler("READY", value);
    }

    public event Func<Task>? Resumed {
        // RESUMED carries no payload, so it uses the non-generic container and its own
        // InsertDelegate and RemoveDelegate.
        add => GetHandlerContainer("RESUMED").InsertDelegate(value);
        remove => GetHandlerContainer("RESUMED").RemoveDelegate(value);
    }

    public event Func<GatewaySession[], Task>? SessionsReplace {
        add => InsertHandler("SESSIONS_REPLACE", value);
        remove => RemoveHandler("SESSIONS_REPLACE", value);
    }

    public event Func<UserPrivateReponse, Task>? UserUpdate {
        add => InsertHandler("USER_UPDATE", value);
        remove => RemoveHandler("USER_UPDATE", value);
    }

    public event Func<Snowflake[], Task>? UserPinnedDmsUpdate {
        add => InsertHandler("USER_PINNED_DMS_UPDATE", value);
        remove => RemoveHandler("USER_PINNED_DMS_UPDATE", value);
    }

    public event Func<UserSettings, Task>? UserSettingsUpdate {
        add => InsertHandler("USER_SETTINGS_UPDATE", value);
        remove => RemoveHandler("USER_SETTINGS_UPDATE", value);
    }

    public event Func<UserGuildSettingsResponse, Task>? UserGuildSettingsUpdate {
        add => InsertHandler("USER_GUILD_SETTINGS_UPDATE", value);
        remove => RemoveHandler("USER_GUILD_SETTINGS_UPDATE", value);
    }

    public event Func<GatewayUserNoteUpdate, Task>? UserNoteUpdate {
        add => InsertHandler("USER_NOTE_UPDATE", value);
        remove => RemoveHandler("USER_NOTE_UPDATE", value);
    }

    // Messaging
    public event Func<GatewayMessageIdResponse, Task>? RecentMentionDelete {
        add => InsertHandler("RECENT_MENTION_DELETE", value);
        remove => RemoveHandler("RECENT_MENTION_DELETE", value);
    }

    public event Func<MessageResponse, Task>? SavedMessageCreate {
        add => InsertHandler("SAVED_MESSAGE_CREATE", value);
        remove => RemoveHandler("SAVED_MESSAGE_CREATE", value);
    }

    public event Func<GatewayMessageIdResponse, Task>? SavedMessageDelete {
        add => InsertHandler("SAVED_MESSAGE_DELETE", value);
        remove => RemoveHandler("SAVED_MESSAGE_DELETE", value);
    }

    public event Func<FavoriteMemeResponse, Task>? FavoriteMemeCreate {
        add => InsertHandler("FAVORITE_MEME_CREATE", value);
        remove => RemoveHandler("FAVORITE_MEME_CREATE", value);
    }

    public event Func<FavoriteMemeResponse, Task>? FavoriteMemeUpdate {
        add => InsertHandler("FAVORITE_MEME_UPDATE", value);
        remove => RemoveHandler("FAVORITE_MEME_UPDATE", value);
    }

    public event Func<GatewayMemeIdResponse, Task>? FavoriteMemeDelete {
        add => InsertHandler("FAVORITE_MEME_DELETE", value);
        remove => RemoveHandler("FAVORITE_MEME_DELETE", value);
    }

    public event Func<GatewayAuthSessionChange, Task>? AuthSessionChange {
        add => InsertHandler("AUTH_SESSION_CHANGE", value);
        remove => RemoveHandler("AUTH_SESSION_CHANGE", value);
    }

    public event Func<PresenceResponse, Task>? PresenceUpdate {
        add => InsertHandler("PRESENCE_UPDATE", value);
        remove => RemoveHandler("PRESENCE_UPDATE", value);
    }

    // Guilds
    public event Func<GuildAuditLogEntryResponse, Task>? GuildAuditLogEntryCreate {
        add => InsertHandler("GUILD_AUDIT_LOG_ENTRY_CREATE", value);
        remove => RemoveHandler("GUILD_AUDIT_LOG_ENTRY_CREATE", value);
    }

    public event Func<GatewayGuildCreate, Task>? GuildCreate {
        add => InsertHandler("GUILD_CREATE", value);
        remove => RemoveHandler("GUILD_CREATE", value);
    }

    public event Func<GuildResponse, Task>? GuildUpdate {
        add => InsertHandler("GUILD_UPDATE", value);
        remove => RemoveHandler("GUILD_UPDATE", value);
    }

    public event Func<GatewayGuildDelete, Task>? GuildDelete {
        add => InsertHandler("GUILD_DELETE", value);
        remove => RemoveHandler("GUILD_DELETE", value);
    }

    public event Func<GatewayGuildMember, Task>? GuildMemberAdd {
        add => InsertHandler("GUILD_MEMBER_ADD", value);
        remove => RemoveHandler("GUILD_MEMBER_ADD", value);
    }

    public event Func<GatewayGuildMember, Task>? GuildMemberUpdate {
        add => InsertHandler("GUILD_MEMBER_UPDATE", value);
        remove => RemoveHandler("GUILD_MEMBER_UPDATE", value);
    }

    public event Func<GatewayGuildMemberDelete, Task>? GuildMemberRemove {
        add => InsertHandler("GUILD_MEMBER_REMOVE", value);
        remove => RemoveHandler("GUILD_MEMBER_REMOVE", value);
    }

    public event Func<GatewayGuildRole , Task>? GuildRoleCreate {
        add => InsertHandler("GUILD_ROLE_CREATE", value);
        remove => RemoveHandler("GUILD_ROLE_CREATE", value);
    }

    public event Func<GatewayGuildRole, Task>? GuildRoleUpdate {
        add => InsertHandler("GUILD_ROLE_UPDATE", value);
        remove => RemoveHandler("GUILD_ROLE_UPDATE", value);
    }

    public event Func<GatewayGuildRoleDelete, Task>? GuildRoleDelete {
        add => InsertHandler("GUILD_ROLE_DELETE", value);
        remove => RemoveHandler("GUILD_ROLE_DELETE", value);
    }

    public event Func<GatewayGuildRoleBulk, Task>? GuildRoleUpdateBulk {
        add => InsertHandler("GUILD_ROLE_UPDATE_BULK", value);
        remove => RemoveHandler("GUILD_ROLE_UPDATE_BULK", value);
    }

    public event Func<GatewayEmojiUpdate, Task>? GuildEmojisUpdate {
        add => InsertHandler("GUILD_EMOJIS_UPDATE", value);
        remove => RemoveHandler("GUILD_EMOJIS_UPDATE", value);
    }

    public event Func<GatewayStickerUpdate, Task>? GuildStickersUpdate {
        add => InsertHandler("GUILD_STICKERS_UPDATE", value);
        remove => RemoveHandler("GUILD_STICKERS_UPDATE", value);
    }

    public event Func<GatewayBanData, Task>? GuildBanAdd {
        add => InsertHandler("GUILD_BAN_ADD", value);
        remove => RemoveHandler("GUILD_BAN_ADD", value);
    }

    public event Func<GatewayBanData, Task>? GuildBanRemove {
        add => InsertHandler("GUILD_BAN_REMOVE", value);
        remove => RemoveHandler("GUILD_BAN_REMOVE", value);
    }

    // Channels
    public event Func<ChannelResponse, Task>? ChannelCreate {
        add => InsertHandler("CHANNEL_CREATE", value);
        remove => RemoveHandler("CHANNEL_CREATE", value);
    }

    public event Func<ChannelResponse, Task>? ChannelUpdate {
        add => InsertHandler("CHANNEL_UPDATE", value);
        remove => RemoveHandler("CHANNEL_UPDATE", value);
    }

    public event Func<GatewayBulkChannelUpdate, Task>? ChannelUpdateBulk {
        add => InsertHandler("CHANNEL_UPDATE_BULK", value);
        remove => RemoveHandler("CHANNEL_UPDATE_BULK", value);
    }

    public event Func<ChannelResponse, Task>? ChannelDelete {
        add => InsertHandler("CHANNEL_DELETE", value);
        remove => RemoveHandler("CHANNEL_DELETE", value);
    }

    public event Func<GatewayChannelPinsUpdate, Task>? ChannelPinsUpdate {
        add => InsertHandler("CHANNEL_PINS_UPDATE", value);
        remove => RemoveHandler("CHANNEL_PINS_UPDATE", value);
    }

    public event Func<GatewayChannelPinsAck, Task>? ChannelPinsAck {
        add => InsertHandler("CHANNEL_PINS_ACK", value);
        remove => RemoveHandler("CHANNEL_PINS_ACK", value);
    }

    public event Func<GatewayGroupChange, Task>? ChannelRecipientAdd {
        add => InsertHandler("CHANNEL_RECIPIENT_ADD", value);
        remove => RemoveHandler("CHANNEL_RECIPIENT_ADD", value);
    }

    public event Func<GatewayGroupChange, Task>? ChannelRecipientRemove {
        add => InsertHandler("CHANNEL_RECIPIENT_REMOVE", value);
        remove => RemoveHandler("CHANNEL_RECIPIENT_REMOVE", value);
    }

    // Messages
    public event Func<GatewayMessage, Task>? MessageCreate {
        add => InsertHandler("MESSAGE_CREATE", value);
        remove => RemoveHandler("MESSAGE_CREATE", value);
    }

    public event Func<GatewayMessage, Task>? MessageUpdate {
        add => InsertHandler("MESSAGE_UPDATE", value);
        remove => RemoveHandler("MESSAGE_UPDATE", value);
    }

    public event Func<GatewayMessageDelete, Task>? MessageDelete {
        add => InsertHandler("MESSAGE_DELETE", value);
        remove => RemoveHandler("MESSAGE_DELETE", value);
    }

    public event Func<GatewayMessageDeleteBulk, Task>? MessageDeleteBulk {
        add => InsertHandler("MESSAGE_DELETE_BULK", value);
        remove => RemoveHandler("MESSAGE_DELETE_BULK", value);
    }
    
    // Reactions

    public event Func<GatewayReaction, Task>? MessageReactionAdd {
        add => InsertHandler("MESSAGE_REACTION_ADD", value);
        remove => RemoveHandler("MESSAGE_REACTION_ADD", value);
    }
    
    public event Func<GatewayReaction, Task>? MessageReactionRemove {
        add => InsertHandler("MESSAGE_REACTION_REMOVE", value);
        remove => RemoveHandler("MESSAGE_REACTION_REMOVE", value);
    }

    public event Func<GatewayReactionRemoveAll, Task>? MessageReactionRemoveAll {
        add => InsertHandler("MESSAGE_REACTION_REMOVE_ALL", value);
        remove => RemoveHandler("MESSAGE_REACTION_REMOVE_ALL", value);
    }

    public event Func<GatewayReactionRemoveEmoji, Task>? MessageReactionRemoveEmoji {
        add => InsertHandler("MESSAGE_REACTION_REMOVE_EMOJI", value);
        remove => RemoveHandler("MESSAGE_REACTION_REMOVE_EMOJI", value);
    }
    
    public event Func<GatewayMessageAck, Task>? MessageAck {
        add => InsertHandler("MESSAGE_ACK", value);
        remove => RemoveHandler("MESSAGE_ACK", value);
    }

    /// <summary>
    /// When another user starts typing in a channel the client is currently in.
    /// </summary>
    public event Func<GatewayTypingStart, Task>? TypingStart {
        add => InsertHandler("TYPING_START", value);
        remove => RemoveHandler("TYPING_START", value);
    }

    /// <summary>
    /// When a webhook is created, modified, or deleted from a guild channel.
    /// </summary>
    public event Func<GatewayChannelId, Task>? WebhooksUpdate {
        add => InsertHandler("WEBHOOKS_UPDATE", value);
        remove => RemoveHandler("WEBHOOKS_UPDATE", value);
    }
    
    public event Func<GatewayInviteDelete , Task>? InviteDelete {
        add => InsertHandler("INVITE_DELETE", value);
        remove => RemoveHandler("INVITE_DELETE", value);
    }

    public event Func<RelationshipResponse, Task>? RelationshipAdd {
        add => InsertHandler("RELATIONSHIP_ADD", value);
        remove => RemoveHandler("RELATIONSHIP_ADD", value);
    }

    public event Func<RelationshipResponse, Task>? RelationshipUpdate {
        add => InsertHandler("RELATIONSHIP_UPDATE", value);
        remove => RemoveHandler("RELATIONSHIP_UPDATE", value);
    }

    public event Func<GatewayRelationshipId, Task>? RelationshipRemove {
        add => InsertHandler("RELATIONSHIP_REMOVE", value);
        remove => RemoveHandler("RELATIONSHIP_REMOVE", value);
    }

    public event Func<VoiceStateResponse, Task>? VoiceStateUpdate {
        add => InsertHandler("VOICE_STATE_UPDATE", value);
        remove => RemoveHandler("VOICE_STATE_UPDATE", value);
    }

    public event Func<GatewayVoiceServer, Task>? VoiceServerUpdate {
        add => InsertHandler("VOICE_SERVER_UPDATE", value);
        remove => RemoveHandler("VOICE_SERVER_UPDATE", value);
    }

    public event Func<GatewayCallSchema, Task>? CallCreate {
        add => InsertHandler("CALL_CREATE", value);
        remove => RemoveHandler("CALL_CREATE", value);
    }

    public event Func<GatewayCallSchema, Task>? CallUpdate {
        add => InsertHandler("CALL_UPDATE", value);
        remove => RemoveHandler("CALL_UPDATE", value);
    }

    public event Func<GatewayChannelId, Task>? CallDelete {
        add => InsertHandler("CALL_DELETE", value);
        remove => RemoveHandler("CALL_DELETE", value);
    }

    public event Func<GatewayPassiveUpdate, Task>? PassiveUpdates {
        add => InsertHandler("PASSIVE_UPDATES", value);
        remove => RemoveHandler("PASSIVE_UPDATES", value);
    }

    public event Func<GuildMemberCountsUpdate, Task>? GuildMemberCountUpdate {
        // GetPresenceCountAsync subscribes here only until it sees the reply with its nonce.
        add => InsertHandler("GUILD_COUNTS_UPDATE", value);
        remove => RemoveHandler("GUILD_COUNTS_UPDATE", value);
    }
    #endregion

    #region HandlerContainers
    /// <summary>
    /// A direct cast, so a wrong type argument for a name fails with InvalidCastException instead
    /// of returning null.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private HandlerContainer<T> GetHandlerContainer<T>(string eventType) => (HandlerContainer<T>)_eventHandlers[eventType];
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private HandlerContainer GetHandlerContainer(string eventType) => (HandlerContainer)_eventHandlers[eventType];

    private void InsertHandler<T>(string eventType, Func<T, Task> handler) => GetHandlerContainer<T>(eventType).InsertDelegate(handler);
    private void RemoveHandler<T>(string eventType, Func<T, Task> handler) => GetHandlerContainer<T>(eventType).RemoveDelegate(handler);
    
    /// <summary>
    ///     Handles all gateway dispatches. Called by <see cref="HandlePayloadAsync"/>.
    /// </summary>
    /// <param name="packetType">The dispatch event type.</param>
    /// <param name="packetData">The dispatch event data.</param>
    private void HandleDispatch(string packetType, object? packetData) {
        // Names without a container are only logged, so unknown dispatch types never throw.
        if (_eventHandlers.TryGetValue(packetType, out var handlerRef)) {
            Log.EventReceived(_logger, packetType);

            // Handlers run on the thread pool without being awaited, so the receive loop moves on
            // at once; handlers of successive dispatches can overlap and their order is not
            // guaranteed.
            Task.Run(async () => {
                // The logging scope carries the event name for anything user handlers log.
                using var _ = _logger.BeginScope(packetType);
                await handlerRef.CallHandlersAsync(packetData!);
            }).ContinueWith(t => {
                // A single inner exception is logged as itself; several are logged as the whole
                // AggregateException.
                Log.UserCodeException(_logger, t.Exception!.InnerExceptions.Count == 1 ? t.Exception.InnerExceptions.First() : t.Exception);
            }, TaskContinuationOptions.OnlyOnFaulted);
            return;
        }

        Log.UnhandledEvent(_logger, packetType);
    }

    #endregion
    
    #region Latency / Heartbeat
    /// <summary>
    /// Latency of the most recent acknowledged heartbeat; zero until the first acknowledgement
    /// arrives.
    /// </summary>
    public TimeSpan LastLatency { get; private set; }
    /// <summary>
    /// Mean of the stored latencies, computed in milliseconds.
    /// </summary>
    public TimeSpan AverageLatency => TimeSpan.FromMilliseconds(Latencies.Average(l => l.TotalMilliseconds));

    /// <summary>
    /// Raw TimeProvider.System timestamp of the last server heartbeat activity: set on Hello, on
    /// each acknowledgement and on each server heartbeat request, and read by
    /// ValidateServerHeartbeat.
    /// </summary>
    private long _lastServerHeartbeatEvent;
    /// <summary>
    /// Created on Hello and disposed by StopHeartbeat; RequestHeartbeat reschedules it.
    /// </summary>
    private Timer? _heartbeatTimer;
    /// <summary>
    /// Null whenever no heartbeat is running; RequestHeartbeat throws while it is null.
    /// </summary>
    private TimeSpan? _currentHeartbeatInterval;
    
    /// <summary>
    ///     Gets or sets the heartbeats last sent and when server responds we can calculate the ping between
    ///     we and the server.
    /// </summary>
    private ConcurrentQueue<long> Events { get; } = new();

    /// <summary>
    ///     A fixed (20 entries) collection of heartbeat latencies.
    /// </summary>
    private ConcurrentQueue<TimeSpan> Latencies { get; } = new();

    /// <summary>
    ///     Sends the heartbeat to the server to announce our beating heart is still alive.
    /// </summary>
    private async Task SendHeartbeatAsync(CancellationToken cancellationToken = default) {
        // The send time is queued before sending, so the next acknowledgement can be paired with
        // it in AcknowledgeHeartbeatResponse.
        Events.Enqueue(TimeProvider.System.GetTimestamp());

        // The heartbeat data is the last dispatch sequence, or null before any dispatch.
        await _client.SendAsync(new GatewayPayload(GatewayOpCode.Heartbeat, _lastSequence), cancellationToken);

        Log.HeartbeatSent(_logger, _lastSequence);
    }

    /// <summary>
    /// Shared by the timer and by server heartbeat requests. It sends a beat only if the server has
    /// not gone silent. Nothing awaits it, so a failed send or disconnect is logged here.
    /// </summary>
    private void ProcessHeartbeatRequest(object? state) => Task.Run(async () => {
        // A silent server leads to a disconnect inside ValidateServerHeartbeat instead of a beat.
        // The state argument is not read; the signature fits both the timer callback and
        // QueueUserWorkItem.
        if (await ValidateServerHeartbeat())
            await SendHeartbeatAsync();
    }).ContinueWith(t => Log.GatewayPayloadException(_logger, t.Exception!.InnerException!), TaskContinuationOptions.OnlyOnFaulted);


    /// <summary>
    ///     Handles <see cref="GatewayOpCode.Hello" />. Starts our heartbeat.
    /// </summary>
    /// <param name="packetData"></param>
    private void InitializeClientHeartbeat(object? packetData) {
        // Data that is not HelloPayloadData is logged and no timer is started.
        if (packetData is not HelloPayloadData helloEvent) {
            Log.InvalidHelloEvent(_logger);
            return;
        }

        // Clear our queue of latencies as we've established a new connection.
        Latencies.Clear();
        // Old send times belong to the previous connection and would be paired with the new
        // connection's acknowledgements.
        Events.Clear();

        // The heartbeat interval the server has requested.
        var dueTime = TimeSpan.FromMilliseconds(helloEvent.HeartbeatInterval);

        // Cut our heartbeat interval to help us calculate the "jitter", we need a first heartbeat to be sent.
        // The first beat comes after a random fraction in [0, 1) of the interval. For example,
        // with 41250 ms and 0.5, the first beat is at 20625 ms, then one every 41250 ms.
        var randomJitter = Random.Shared.NextDouble();
        var jitteredDueTime = dueTime * randomJitter;

        Log.HelloReceived(_logger, dueTime);
        // Stored for ValidateServerHeartbeat's timeout and RequestHeartbeat's rescheduling.
        _currentHeartbeatInterval = dueTime;
        // Counts from now, so the first timeout check has a fresh baseline.
        _lastServerHeartbeatEvent = TimeProvider.System.GetTimestamp();
        
        // The first callback fires after the jittered delay, then once every full interval; the
        // state value true is not read by the callback.
        _heartbeatTimer = new Timer(ProcessHeartbeatRequest, true, jitteredDueTime, dueTime);
    }

    private void StopHeartbeat() {
        // Returns at once when no timer exists, as on a connection that never received Hello.
        if (_heartbeatTimer == null)
            return;
        
        try {
            // Disables further callbacks before disposing; a callback already queued on the thread
            // pool can still run.
            _heartbeatTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _heartbeatTimer.Dispose();
        }
        finally {
            // The finally clears both fields even if Change or Dispose throws, so RequestHeartbeat
            // treats the heartbeat as stopped.
            _heartbeatTimer = null;
            _currentHeartbeatInterval = null;
        }
    }

    private void AcknowledgeHeartbeatResponse() {
        // Any acknowledgement counts as server activity for the timeout, even when no send time is
        // queued.
        _lastServerHeartbeatEvent = TimeProvider.System.GetTimestamp();
        
        // Deque our heartbeat event to use it to calculate the latency between us and the server.
        if (Events.TryDequeue(out var eventTime)) {
            // For example, a beat queued at time t and acknowledged 120 ms later gives a latency
            // of 120 ms, stored as LastLatency and added to the queue.
            var endTime = TimeProvider.System.GetElapsedTime(eventTime, _lastServerHeartbeatEvent);

            Latencies.Enqueue(endTime);
            LastLatency = endTime;
            
            // Trims from the oldest end after each enqueue; the loop stops once the count is below
            // 20, so at most 19 latencies remain after each acknowledgement.
            while (Latencies.Count >= 20)
                Latencies.TryDequeue(out _);
        }

        Log.HeartbeatAcknowledged(_logger, LastLatency, AverageLatency);
    }

    /// <summary>
    /// For example, with a 41250 ms interval the limit is 49500 ms; 50 s without an acknowledgement
    /// or server request disconnects with ProtocolError and returns false. While no interval is set
    /// the lifted comparison is false, so the beat is allowed.
    /// </summary>
    private async Task<bool> ValidateServerHeartbeat() {
        var timeSinceLastHeartbeat = TimeProvider.System.GetElapsedTime(_lastServerHeartbeatEvent);

        if (timeSinceLastHeartbeat > _currentHeartbeatInterval * 1.2) {
            Log.ServerDidNotRespond(_logger);
            // Disconnecting here sets Disconnected, which cancels the connection token and
            // interrupts the receive loop so that it reconnects.
            await DisconnectAsync(WebSocketCloseStatus.ProtocolError, "Server did not respond to heartbeat", false);

            return false;
        }

        return true;
    }
    
    private void RequestHeartbeat() {
        // Throws when no Hello has started the heartbeat.
        if (_currentHeartbeatInterval is not { } dueTime)
            throw new InvalidOperationException();
        // A server request counts as activity and resets the timeout.
        _lastServerHeartbeatEvent = TimeProvider.System.GetTimestamp();

        // Queue a process request to be safe even when performance is counted, there is 2-3 expensive network operations
        // in this process request, we don't want to trigger all of those "at once" but instead use another thread
        ThreadPool.QueueUserWorkItem(ProcessHeartbeatRequest, true);

        // After the immediate beat, the next timed beat comes at a random point within the first
        // 70% of the interval, then once every full interval. For example, 41250 ms and 0.5 give
        // 14437.5 ms.
        var randomResponseDue = Random.Shared.NextDouble();

        (_heartbeatTimer ?? throw new InvalidOperationException()).Change(dueTime * 0.7 * randomResponseDue, dueTime);
    }
    #endregion

    private static partial class Log {

        /// <summary>
        /// The logging source generator implements each partial method; the event ids in this class
        /// are all distinct.
        /// </summary>
        [LoggerMessage(
            EventId = 18,
            Level = LogLevel.Error,
            Message = "Exception in core gateway payload processing code:"
        )]
        public static partial void GatewayPayloadException(ILogger logger, Exception exception);
        
        [LoggerMessage(
            EventId = 1,
            Level = LogLevel.Error,
            Message = "Caught exception from user code:"
        )]
        public static partial void UserCodeException(ILogger logger, Exception exception);
        
        [LoggerMessage(
            EventId = 10,
            Level = LogLevel.Error,
            Message = "Caught exception from user code:"
        )]
        public static partial void WebSocketException(ILogger logger, WebSocketException exception);

        /// <summary>
        /// The placeholders bind to the eCloseStatus and eCloseStatusDescription parameters, and
        /// the exception is attached to the entry.
        /// </summary>
        [LoggerMessage(
            EventId = 11,
            Level = LogLevel.Error,
            Message = "Fatal gateway close! Check configuration.\n\tClose Status: {eCloseStatus}\n\tClose Description: {eCloseStatusDescription}"
        )]
        public static partial void GatewayConnectionClosedPermanently(ILogger logger, GatewayCloseException exception,
            WebSocketCloseStatus? eCloseStatus, string? eCloseStatusDescription);

        [LoggerMessage(
            EventId = 3,
            Level = LogLevel.Information,
            Message = "Connected to gateway!"
        )]
        public static partial void Connected(ILogger logger);
        
        [LoggerMessage(
            EventId = 19,
            Level = LogLevel.Warning,
            Message = "The connection was cancelled. This was probably due to a disconnect"
        )]
        public static partial void ConnectionCancelled(ILogger logger);

        /// <summary>
        /// Positional form of the attribute: event id, level, then message.
        /// </summary>
        [LoggerMessage(
            17,
            LogLevel.Warning,
            "Server did not respond to heartbeat."
        )]
        public static partial void ServerDidNotRespond(ILogger logger);
    
        /// <summary>
        /// The c format prints the interval in constant form, for example 00:00:41.2500000 for
        /// 41250 ms.
        /// </summary>
        [LoggerMessage(
            16,
            LogLevel.Trace,
            "Received hello from server. Server requested {heartbeat:c} heartbeat interval."
        )]
        public static partial void HelloReceived(ILogger logger, TimeSpan heartbeat);

        [LoggerMessage(
            15,
            LogLevel.Trace,
            "Server acknowledged heartbeat."
        )]
        public static partial void ServerAcknowledgedHeartbeat(ILogger logger);

        [LoggerMessage(
            14,
            LogLevel.Trace,
            "Server requested heartbeat."
        )]
        public static partial void ServerRequestedHeartbeat(ILogger logger);

        [LoggerMessage(
            13,
            LogLevel.Trace,
            "Server invalidated session."
        )]
        public static partial void ServerInvalidatedSession(ILogger logger);

        [LoggerMessage(
            12,
            LogLevel.Trace,
            "Server requested reconnect."
        )]
        public static partial void ServerRequestedReconnect(ILogger logger);

        [LoggerMessage(
            8,
            LogLevel.Error,
            "Gateway connection closed with [{eCloseStatus}]: {eCloseStatusDescription}"
        )]
        public static partial void GatewayConnectionClosed(ILogger logger, WebSocketCloseStatus? eCloseStatus,
            string? eCloseStatusDescription);
        
        [LoggerMessage(
            9,
            LogLevel.Trace,
            "Heartbeat {lastSequence} sent!"
        )]
        public static partial void HeartbeatSent(ILogger logger, int? lastSequence);

        /// <summary>
        /// The custom format prints only the seconds and milliseconds parts, for example 01s 250ms
        /// for 1.25 seconds; whole minutes are not shown.
        /// </summary>
        [LoggerMessage(
            20,
            LogLevel.Information,
            "Server acknowledged heartbeat after {latency:ss's 'fff'ms'}. Average latency: {averageLatency:ss's 'fff'ms'}"
        )]
        public static partial void HeartbeatAcknowledged(ILogger logger, TimeSpan latency, TimeSpan averageLatency);

        [LoggerMessage(
            EventId = 0,
            Level = LogLevel.Information,
            Message = "Received unexpected opcode {opcode}"
        )]
        public static partial void UnexpectedOpCode(ILogger logger, GatewayOpCode opcode);

        [LoggerMessage(
            EventId = 2,
            Level = LogLevel.Error,
            Message = "Unable to dispatch gateway event. (Is the client out of date?)"
        )]
        public static partial void DispatchException(ILogger logger, Exception ex);

        [LoggerMessage(
            EventId = 4,
            Level = LogLevel.Warning,
            Message = "Unable to process gateway hello event!"
        )]
        public static partial void InvalidHelloEvent(ILogger logger);
        
        [LoggerMessage(
            EventId = 6,
            Level = LogLevel.Debug,
            Message = "Event {packetType} received."
        )]
        public static partial void EventReceived(ILogger logger, string packetType);

        [LoggerMessage(
            EventId = 5,
            Level = LogLevel.Warning,
            Message = "Gateway event {packetType} was not handled!"
        )]
        public static partial void UnhandledEvent(ILogger logger, string packetType);

        /// <summary>
        /// Written on every assignment to ConnectionState by the handler registered in the
        /// constructor.
        /// </summary>
        [LoggerMessage(
            EventId = 7,
            Level = LogLevel.Trace,
            Message = "Gateway connection state changed: {state}."
        )]
        public static partial void ConnectionStateChanged(ILogger logger, ConnectionState state);
    }
}
