/*
 * Channel kinds with implicit values, from GuildText = 0 to GuildLink = 5.
 */
namespace Pelrivio.Dto.Channels;

public enum ChannelType {
    GuildText,
    Dm,
    GuildVoice,
    GroupDm,
    GuildCategory,
    GuildLink
}
