using Microsoft.Extensions.Logging;
using Pelrivio.Application.Entities.Channels;
using Pelrivio.Commands;
using SkyNET.ModuleSDK;

namespace Pelrivio.Example;

/// <summary>
/// The example module: "echo" (alias "say") repeats its words anywhere; "guild" names the guild
/// and, like every command by default, works only in guild channels.
/// </summary>
[SkyModule]
public sealed class EchoModule : ISkyModule
{
    public string Id => "example.echo";
    public string Name => "Echo";
    public string Version => "1.0.0";

    public void Load(IModuleContext context)
    {
        var echo = new ModuleCommandOptions
        {
            GuildOnly = false,
            Aliases = ["say"],
            Description = "Repeats the words after it.",
            Usage = "echo <words>",
            Examples = "echo hello"
        };
        context.RegisterCommand("echo", c => c.Channel.SendMessageAsync("Echo: " + string.Join(' ', c.Arguments)), echo);
        context.RegisterHelp(new CommandHelpInfo("echo", echo.Description, echo.Usage, echo.Examples));

        var guild = new ModuleCommandOptions { Description = "Names the guild." };
        context.RegisterCommand("guild", c => c.Channel.SendMessageAsync($"This is guild {c.GuildId}."), guild);
        context.RegisterHelp(new CommandHelpInfo("guild", guild.Description));

        context.Log.LogInformation("{Module} loaded; prefix in DMs: {Prefix}", context.ModuleId, context.ResolvePrefix(null));
    }
}
