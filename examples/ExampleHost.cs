using System.Reflection;
using Microsoft.Extensions.Logging;
using Pelrivio.Application;
using Pelrivio.Application.Entities.Channels;
using Pelrivio.Commands;
using Pelrivio.Gateway.Model.Data.Channel.Message;
using SkyNET.ModuleSDK;

namespace Pelrivio.Example;

/// <summary>
/// The host's part, and no more: the IModuleContext handed to a module's Load, and the running of
/// the commands it registered when a message names one after the prefix.
/// </summary>
public sealed class ExampleHost : IModuleContext
{
    private readonly FluxerApplication _application;
    private readonly Dictionary<string, (Func<CommandContext, Task> Handler, ModuleCommandOptions Options)> _commands =
        new(StringComparer.OrdinalIgnoreCase);

    public ExampleHost(FluxerApplication application, ILoggerFactory loggerFactory, ISkyModule module)
    {
        _application = application;
        ModuleId = module.Id;
        Log = loggerFactory.CreateLogger(module.Id);
        module.Load(this);
    }

    /// <summary>
    /// The first [SkyModule] ISkyModule in the assembly.
    /// </summary>
    public static ISkyModule FindModule(Assembly assembly)
    {
        var type = assembly.GetTypes().First(t => t.GetCustomAttribute<SkyModuleAttribute>() is not null && t.IsAssignableTo(typeof(ISkyModule)));
        return (ISkyModule)Activator.CreateInstance(type)!;
    }

    public string ModuleId { get; }

    public ILogger Log { get; }

    public List<CommandHelpInfo> Help { get; } = [];

    public void RegisterCommand(string name, Func<CommandContext, Task> handler, ModuleCommandOptions? options = null)
    {
        options ??= new ModuleCommandOptions();
        foreach (var alias in (options.Aliases ?? []).Prepend(name))
        {
            _commands[alias] = (handler, options);
        }
    }

    public void RegisterHelp(CommandHelpInfo help) => Help.Add(help);

    public string ResolvePrefix(ulong? guildId) => "+";

    /// <summary>
    /// Runs the command that the message names, if any; false when it names none, or names a
    /// guild-only command outside a guild.
    /// </summary>
    public async Task<bool> HandleAsync(GatewayMessage message)
    {
        var guildId = message.GuildId?.Value;
        var prefix = ResolvePrefix(guildId);
        var words = message.Content.StartsWith(prefix, StringComparison.Ordinal)
            ? message.Content[prefix.Length..].Split(' ', StringSplitOptions.RemoveEmptyEntries)
            : [];
        if (words.Length == 0 || !_commands.TryGetValue(words[0], out var command))
        {
            return false;
        }
        if (command.Options.GuildOnly && guildId is null)
        {
            Log.LogWarning("{Command} works only in guild channels; refused in {Channel}.", words[0], message.ChannelId);
            return false;
        }

        var channel = (ITextChannel)await _application.ChannelsRepository.GetAsync(message.ChannelId);
        await command.Handler(new CommandContext(channel, guildId, words[1..]));
        return true;
    }
}
