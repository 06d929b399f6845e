using System.Collections.Generic;
using System.Text.Json.Serialization;
using Pelrivio.Dto.Users;

namespace Pelrivio.Gateway.Model.Data;

/// <summary>
///     The main data for an <see cref="IdentifyPayload" />.
/// </summary>
public record IdentifyPayloadData : GatewayEvent
{
    /// <summary>
    ///     Initializes a new record of type <see cref="IdentifyPayloadData" />.
    /// </summary>
    /// <param name="Token">The 3rd-party gateway token.</param>
    /// <param name="Properties">
    ///     The <c>$os</c>, <c>$browser</c>, and <c>$device</c> discord required properties.
    ///     Alternative methods are:
    ///         <c>browser: "Discord iOS"</c> => iOS.
    ///         <c>browser: "Discord Android"</c> => Android.
    /// </param>
    /// <param name="IgnoredEvents"> The events you are ignoring (i.e. <c>MESSAGE_CREATE</c>).</param>
    /// <param name="Presence">The start 3rd-party gateway presence.</param>
    [JsonConstructor]
    public IdentifyPayloadData(
        string Token,
        Dictionary<string, string> Properties,
        string[] IgnoredEvents,
        PresenceUpdate? Presence
    )
    {
        // Each argument is stored as passed, with no null check or copy. The caller keeps a
        // reference to the same Properties dictionary and IgnoredEvents array, so later edits to
        // either show up in this record.
        this.Token = Token;
        this.Properties = Properties;
        this.IgnoredEvents = IgnoredEvents;
        // Presence may be null. A null value means no starting presence is sent, and
        // PresenceUpdate's defaults of false for Mobile and Afk only apply when a PresenceUpdate
        // is actually built.
        this.Presence = Presence;
    }

    /// <summary>
    ///     The 3rd-party gateway token.
    /// </summary>
    public string Token { get; init; }

    /// <summary>
    ///     The required client properties.
    /// </summary>
    public Dictionary<string, string> Properties { get; init; }

    /// <summary>
    ///     The events you are ignoring.
    /// </summary>
    public string[] IgnoredEvents { get; init; }

    /// <summary>
    ///     The start 3rd-party gateway presence.
    /// </summary>
    public PresenceUpdate? Presence { get; init; }

    /// <summary>
    ///     Deconstructs the record into its members.
    /// </summary>
    public void Deconstruct(
        out string Token,
        out Dictionary<string, string> Properties,
        out string[] IgnoredEvents,
        out PresenceUpdate? Presence
    )
    {
        // This must list the members in the constructor's order. Positional patterns and tuple
        // deconstruction rely on that order, so reordering here silently swaps the values between
        // Token, Properties, IgnoredEvents and Presence.
        Token = this.Token;
        Properties = this.Properties;
        IgnoredEvents = this.IgnoredEvents;
        Presence = this.Presence;
    }
}

/// <summary>
///     An <see cref="IPresence" /> update.
/// </summary>
/// <param name="Status">The presence status of the user.</param>
/// <param name="Mobile">Whether the status is mobile or not. (<c>false</c>)</param>
/// <param name="Afk">Whether the status is afk or not. (<c>false</c>)</param>
/// <param name="CustomStatus">The custom status of the user.</param>
public record PresenceUpdate(
    UserStatus Status,
    bool? Mobile = false,
    bool? Afk = false,
    CustomStatus? CustomStatus = null
) : GatewayEvent;
