namespace Pelrivio.Application.Model.Messages;

/// <summary>
/// What a new message holds when it is sent.
/// </summary>
public class MessageCreate
{
    public string? Content { get; init; }
}
