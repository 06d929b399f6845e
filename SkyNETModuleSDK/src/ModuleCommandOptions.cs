using System.Collections.Generic;

namespace SkyNET.ModuleSDK;

/// <summary>
/// Sealed with init-only properties, so options are fixed once built. GuildOnly defaults to true,
/// so a command meant for DMs must set it to false explicitly; every other option is nullable and
/// may be left unset.
/// </summary>
public sealed class ModuleCommandOptions
{
    /// <summary>
    /// If true, this command only works in guild channels.
    /// </summary>
    public bool GuildOnly { get; init; } = true;

    /// <summary>
    /// Alternative names for this command (case-insensitive).
    /// </summary>
    public IReadOnlyList<string>? Aliases { get; init; }

    /// <summary>
    /// Short help description (1 line).
    /// </summary>
    public string? Description { get; init; }

    /// <summary>
    /// Usage syntax (e.g. "reset [system]").
    /// Prefix + command name will be combined by help output.
    /// </summary>
    public string? Usage { get; init; }

    /// <summary>
    /// Example lines to help users.
    /// </summary>
    public string? Examples { get; init; }

    /// <summary>
    /// Extra notes / caveats (multi-line allowed).
    /// </summary>
    public string? Notes { get; init; }
}
