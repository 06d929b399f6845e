// One short example: runs a FluxerApplication against a server (the stand-in in stubs/), hosts the
// example module, sends two commands to a DM and one to a guild text channel itself and prints the
// answers as the server stored them.
//   dotnet run --project examples -- http://127.0.0.1:5080/ stand-in-token

using System.Threading.Channels;
using Microsoft.Extensions.Logging;
using Pelrivio.Application;
using Pelrivio.Application.Entities.Channels;
using Pelrivio.Core;
using Pelrivio.Core.Credentials;
using Pelrivio.Gateway;
using Pelrivio.Gateway.Model.Data.Channel.Message;

namespace Pelrivio.Example;

/// <summary>
/// Connects a FluxerApplication, an ExampleHost and two gateway events: each created message goes
/// to the host first, and any it does not run as a command is queued as an answer. RunAsync sends
/// nothing until the Connected state arrives, then sends each command and reads one queued answer
/// before the next. Cancelling the token ends the application's run, which RunAsync then awaits.
/// </summary>
public static class Program
{
    public static Task Main(string[] args) =>
        RunAsync(new Uri(args.ElementAtOrDefault(0) ?? "http://127.0.0.1:5080/"), args.ElementAtOrDefault(1) ?? "stand-in-token", Console.Out);

    /// <summary>
    /// A wrong token ends the process with the gateway's close code 4004.
    /// </summary>
    public static async Task RunAsync(Uri apiUri, string token, TextWriter output)
    {
        using var loggerFactory = LoggerFactory.Create(b => b.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning));
        var application = new FluxerApplication(new FluxerConfig
        {
            CredentialProvider = () => Task.FromResult<ITokenCredentials>(new TokenCredentials(token)),
            LoggerFactory = loggerFactory,
            ApiUri = apiUri,
            GatewayUri = new UriBuilder(apiUri) { Scheme = apiUri.Scheme == "https" ? "wss" : "ws", Path = "gateway" }.Uri
        });
        var host = new ExampleHost(application, loggerFactory, ExampleHost.FindModule(typeof(Program).Assembly));
        // With the module's help this prints "+echo (Repeats the words after it.), +guild (Names
        // the guild.)"; the "say" alias is not listed.
        output.WriteLine($"Loaded {host.ModuleId}: {string.Join(", ", host.Help.Select(h => $"{host.ResolvePrefix(null)}{h.Name} ({h.Description})"))}");

        var connected = new TaskCompletionSource();
        application.Gateway.ConnectionStateChanged += state =>
        {
            // TrySetResult, not SetResult, because SetResult throws if the state becomes Connected
            // a second time.
            if (state == ConnectionState.Connected) connected.TrySetResult();
        };
        // Unbounded, so the event handler never waits for room in the channel.
        var answers = Channel.CreateUnbounded<GatewayMessage>();
        application.Gateway.MessageCreate += async message =>
        {
            if (await host.HandleAsync(message))
                output.WriteLine($"Ran the command in \"{message.Content}\"");
            else
                await answers.Writer.WriteAsync(message);
        };

        using var stop = new CancellationTokenSource();
        var run = application.RunAsync(stop.Token);
        // Throws TimeoutException if no connection comes within 30 seconds.
        await connected.Task.WaitAsync(TimeSpan.FromSeconds(30));
        output.WriteLine("Connected to the gateway.");

        var dm = (ITextChannel)await application.ChannelsRepository.GetAsync(3000);
        var guildText = (ITextChannel)await application.ChannelsRepository.GetAsync(2002);
        foreach (var (channel, command) in new[] { (dm, "+echo hello there"), (dm, "+SAY hi"), (guildText, "+guild") })
        {
            await channel.SendMessageAsync(command);
            output.WriteLine($"Sent \"{command}\" to {channel.DisplayName}");
            var answer = await answers.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(30));
            output.WriteLine($"The server stored answer {answer.Id}: \"{answer.Content}\"");
        }

        // The run is awaited after cancelling, so it ends before the logger factory is disposed.
        await stop.CancelAsync();
        await run;
    }
}
