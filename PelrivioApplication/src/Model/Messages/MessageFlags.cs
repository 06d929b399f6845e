namespace Pelrivio.Application.Model.Messages;

[Flags]
public enum MessageFlags
{
    None = 0,
    SuppressEmbeds = 4
}
