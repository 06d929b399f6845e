/*
 * Private text channel with a name, icon hash, owner and nickname map, whose updates go through
 * the application's channels repository.
 */
using Pelrivio.Application.Entities.Users;
using Pelrivio.Application.Model.Channel;
using Pelrivio.Application.State.Ref;
using Pelrivio.Core.Types;

namespace Pelrivio.Application.Entities.Channels.Private;

public class GroupDm : PrivateTextChannel
{
    public string? IconHash { get; internal set; }
    public Snowflake OwnerId { get; internal set; }

    public required string Name { get; set; }

    /// <summary>
    /// Starts as an empty read-only map until internal code replaces it.
    /// </summary>
    public IReadOnlyDictionary<string, string> Nicks { get; internal set; } =
        new Dictionary<string, string>().AsReadOnly();

    internal GroupDm(FluxerApplication fluxerApplication, CacheRef<GlobalUser>[] recipientsRef)
        : base(fluxerApplication, recipientsRef)
    {
    }

    /// <summary>
    /// Falls back to the base display name if Name is null despite being required.
    /// </summary>
    public override string DisplayName => Name ?? base.DisplayName;

    public Task UpdateAsync(
        Action<GroupDmProperties> configure,
        string? reason = null,
        CancellationToken cancellationToken = default
    )
    {
        return FluxerApplication.ChannelsRepository.UpdateAsync(this, configure, reason, cancellationToken);
    }
}
