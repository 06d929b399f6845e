namespace Pelrivio.Commands;

/// <summary>
/// One help entry: the command's name and the help texts of its options.
/// </summary>
public sealed record CommandHelpInfo(
    string Name,
    string? Description = null,
    string? Usage = null,
    string? Examples = null,
    string? Notes = null);
