namespace Pelrivio.Application.Model.Messages;

public enum MessageType
{
    Default = 0
}
