/*
 * Private text channel adding nothing to PrivateTextChannel; built internally from the recipients'
 * cached user references.
 */
using Pelrivio.Application.State.Ref;
using Pelrivio.Application.Entities.Users;

namespace Pelrivio.Application.Entities.Channels.Private;

public class Dm : PrivateTextChannel
{
    internal Dm(FluxerApplication fluxerApplication, CacheRef<GlobalUser>[] recipientsRef)
        : base(fluxerApplication, recipientsRef) { }
}
