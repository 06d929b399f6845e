namespace Pelrivio.Application.Model.Channel;

/// <summary>
/// The changes to a group DM; a null member stays as it is.
/// </summary>
public class GroupDmProperties
{
    public string? Name { get; set; }
    public string? Icon { get; set; }
}
