using System;
using System.Threading.Tasks;
using Pelrivio.Commands;
using Microsoft.Extensions.Logging;

namespace SkyNET.ModuleSDK;

/// <summary>
/// Handed to a module's Load call. Commands and help entries are registered through it.
/// </summary>
public interface IModuleContext
{
    /// <summary>
    /// Your module id (folder name / manifest Id).
    /// </summary>
    string ModuleId { get; }

    ILogger Log { get; }

    /// <summary>
    /// Passing null options leaves every option unset rather than supplying a GuildOnly value.
    /// </summary>
    void RegisterCommand(string name, Func<CommandContext, Task> handler, ModuleCommandOptions? options = null);

    /// <summary>
    /// Adds a help entry alongside registered commands.
    /// </summary>
    void RegisterHelp(CommandHelpInfo help);

    /// <summary>
    /// Resolve per-guild prefix (e.g., "+" or configured prefix table).
    /// For DM or null guild, returns default prefix.
    /// </summary>
    string ResolvePrefix(ulong? guildId);
}
