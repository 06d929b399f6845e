namespace Pelrivio.Dto.Channels.GroupDm;

/// <summary>
/// The body of a group DM edit; a null member is left out and so stays as it is.
/// </summary>
public record GroupDmUpdateRequest(string? Name, string? Icon);
