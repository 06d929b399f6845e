namespace Pelrivio.Application.Entities.Messages;

public enum MessageReferenceType
{
    Default = 0,
    Forward = 1
}
