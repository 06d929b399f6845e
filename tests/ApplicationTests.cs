/*
 * Tests FluxerApplication end to end against a fresh StandInFixture per test, which is disposed
 * when the test ends so no server state carries over. App builds the application from the
 * fixture's token and URIs. Most tests fetch channels through ChannelsRepository, call their
 * methods, and check the results against the fixture's seeded ids, or against StandInState where
 * the server side matters. Only the gateway test calls RunAsync, and it stops the run through a
 * token and awaits it before the fixture is disposed.
 */
using Pelrivio.Application;
using Pelrivio.Application.Entities.Channels;
using Pelrivio.Application.Entities.Channels.Guilds;
using Pelrivio.Application.Entities.Channels.Private;
using Pelrivio.Application.Entities.Messages;
using Pelrivio.Application.Model.Guild;
using Pelrivio.Application.Model.Messages;
using Pelrivio.Application.Model.Messages.Embeds;
using Pelrivio.Application.State.Ref;
using Pelrivio.Core;
using Pelrivio.Core.Credentials;
using Pelrivio.Core.Types;
using Pelrivio.Gateway;
using Pelrivio.StandIn;

namespace Pelrivio.Tests;

/// <summary>
/// FluxerApplication against the stand-in server, through its public surface.
/// </summary>
public class ApplicationTests {
    /// <summary>
    /// Each call builds a new application with its own repository cache, which is how the gateway
    /// test plays a second client. ExampleTests reuses this builder.
    /// </summary>
    internal static FluxerApplication App(StandInFixture s) => new(new FluxerConfig {
        CredentialProvider = () => Task.FromResult<ITokenCredentials>(new TokenCredentials(s.Token)),
        ApiUri = s.ApiUri,
        GatewayUri = s.GatewayUri,
    });

    /// <summary>The pages' message ids, e.g. "5007,5006|5005".</summary>
    private static async Task<string> PinIds(ITextChannel channel, int limit = 100, int perPage = 3, DateTimeOffset? before = null) =>
        string.Join("|", await channel.GetPinnedMessagesAsync(limit, perPage, before).Select(p => string.Join(",", p.Select(m => m.Id))).ToArrayAsync());

    /// <summary>
    /// Polls up to 100 times, 50 ms apart, so about five seconds at most. The final assert
    /// evaluates the condition once more, so a condition that never holds fails the test instead of
    /// hanging it.
    /// </summary>
    private static async Task EventuallyAsync(Func<Task<bool>> condition) {
        for (var i = 0; i < 100 && !await condition(); i++) await Task.Delay(50);
        Assert.True(await condition());
    }

    [Fact]
    public async Task ChannelsAreGotByIdAsTheirClasses() {
        await using var s = await StandInFixture.StartAsync();
        var channels = App(s).ChannelsRepository;

        // GetAsync returns the class that matches the channel's kind, so the cast in the assertion
        // proves the mapping.
        var link = Assert.IsType<GuildLinkChannel>(await channels.GetAsync(2001));
        Assert.Equal("https://example.invalid/docs", link.Url);
        // Assert.Same shows that the parent resolved from the link channel is the very object a
        // direct get of 2000 returns, so the repository keeps one instance per id.
        Assert.Same(await channels.GetAsync(2000), Assert.IsType<GuildCategory>(link.Parent));
        // The sibling text channel resolves to that same parent object.
        Assert.Same(link.Parent, Assert.IsType<GuildTextChannel>(await channels.GetAsync(2002)).Parent);
        // A get cancelled before its request leaves nothing behind for the next get of that id.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => channels.GetAsync(3000, new CancellationToken(true)));
        Assert.Equal("Alice", Assert.IsType<Dm>(await channels.GetAsync(3000)).DisplayName);
        // This group DM's display name is built from two user names joined by a comma and a space.
        Assert.Equal("Alice, bob", Assert.IsType<GroupDm>(await channels.GetAsync(3002)).DisplayName);

        // Concurrent gets of an uncached id share one request, so they get one object.
        var gets = await Task.WhenAll(Enumerable.Range(0, 4).Select(_ => channels.GetAsync(3001)));
        // Every result is the same instance, not merely equal ones.
        Assert.All(gets, g => Assert.Same(gets[0], g));
        Assert.Equal("Friends", gets[0].DisplayName);
    }

    [Fact]
    public async Task ChannelUpdateFromTheGatewaySwapsTheCachedChannel() {
        await using var s = await StandInFixture.StartAsync();
        var app = App(s);
        using var stop = new CancellationTokenSource();
        // The run task is kept and awaited at the end so that any failure inside RunAsync surfaces
        // in this test.
        var run = app.RunAsync(stop.Token);
        // Waits for Connected first; otherwise the CHANNEL_UPDATE could be sent before this
        // application listens.
        await EventuallyAsync(() => Task.FromResult(app.Gateway.ConnectionState == ConnectionState.Connected));
        // Caches 3001 in this application before the rename, so the later check proves the cached
        // copy was replaced rather than fetched for the first time.
        Assert.Equal("Friends", (await app.ChannelsRepository.GetAsync(3001)).DisplayName);

        // Another client renames it; the stand-in dispatches CHANNEL_UPDATE.
        await ((GroupDm)await App(s).ChannelsRepository.GetAsync(3001)).UpdateAsync(p => p.Name = "Renamed");
        // The dispatch arrives asynchronously, so the new name is polled for instead of read once.
        await EventuallyAsync(async () => (await app.ChannelsRepository.GetAsync(3001)).DisplayName == "Renamed");
        // Cancels and then awaits the run, so it has ended before the fixture is disposed.
        await stop.CancelAsync();
        await run;
    }

    [Fact]
    public async Task InviteToTheLinkChannelCarriesItsLimitsGuildChannelAndInviter() {
        await using var s = await StandInFixture.StartAsync();
        var link = (GuildLinkChannel)await App(s).ChannelsRepository.GetAsync(2001);

        // One hour is expected to go out as a max age of 3600 seconds.
        var invite = await link.CreateInviteAsync(TimeSpan.FromHours(1), maxUses: 5, temporary: true, unique: true);
        // Eight characters is the length of the code StandInState generates.
        Assert.Equal(8, invite.Code.Length);
        Assert.Equal((3600, 5, 0, true), (invite.MaxAge, invite.MaxUses, invite.Uses, invite.Temporary));
        // ExpiresAt equals CreatedAt plus the max age, as the server derives it.
        Assert.Equal(invite.CreatedAt.AddHours(1), invite.ExpiresAt);
        Assert.Equal(new GuildMetadata(1000, "Stand-in Guild", "5e7a9c1d"), invite.Guild);
        // The invite's channel reference resolves to the link object already cached, not to a new
        // copy.
        Assert.Same(link, invite.Channel.Value);
        CacheRef<IChannel>? noChannel = null;
        // Comparing a null CacheRef with a set one must give false without throwing.
        Assert.False(noChannel == invite.Channel);
        Assert.Equal("stand-in-bot", invite.Inviter!.Value!.Username);
        // The seeded guild has three members, two of them not offline.
        Assert.Equal((3, 2), (invite.MemberCount, invite.PresenceCount));
    }

    [Fact]
    public async Task SentMessagesComeBackAndAnEmptyOneThrows() {
        await using var s = await StandInFixture.StartAsync();
        var dm = (Dm)await App(s).ChannelsRepository.GetAsync(3000);

        var text = await dm.SendMessageAsync("hello");
        Assert.Equal(("hello", 3000UL, "stand-in-bot"), (text.Content, text.ChannelId.Value, text.Author.Value.Username));
        var built = await dm.SendMessageAsync(b => b.WithContent("built"));
        Assert.Equal("built", built.Content);
        // Each send takes the next value of the server's id counter, so two sends never share an
        // id.
        Assert.NotEqual(text.Id, built.Id);
        // An empty message comes back from the send as an HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => dm.SendMessageAsync(""));
    }

    [Fact]
    public async Task PinsArePagedBackwardsOnceEachUpToTheLimit() {
        await using var s = await StandInFixture.StartAsync();
        var channels = App(s).ChannelsRepository;
        var dm = (Dm)await channels.GetAsync(3000);

        // Pages of three are joined by "|". The order follows pinned time, newest first, not
        // message id, which is why 5003 comes before 5004. Seven pins split into pages of 3, 3 and
        // 1.
        Assert.Equal("5007,5006,5005|5003,5004,5001|5002", await PinIds(dm));
        // A limit of 5 stops the paging partway: the second page is cut to two ids and no third
        // page is fetched.
        Assert.Equal("5007,5006,5005|5003,5004", await PinIds(dm, limit: 5));
        // Only pins older than the given time come back, and here they fit on one page.
        Assert.Equal("5004,5001,5002", await PinIds(dm, before: new DateTimeOffset(2024, 1, 2, 11, 0, 0, TimeSpan.Zero)));
        // A channel with no pins yields no pages, so PinIds joins nothing and returns an empty
        // string.
        Assert.Empty(await PinIds((ITextChannel)await channels.GetAsync(3001)));
    }

    [Fact]
    public async Task GroupDmUpdateSetsTheNameWithTheReason() {
        await using var s = await StandInFixture.StartAsync();
        var channels = App(s).ChannelsRepository;
        var group = (GroupDm)await channels.GetAsync(3001);

        // The ü checks that a non-ASCII reason reaches the server unchanged.
        await group.UpdateAsync(p => p.Name = "Best Friends", "renamed: für Tests");
        Assert.Equal("Best Friends", (await channels.GetAsync(3001)).DisplayName);
        // Assert.Single also proves that the update recorded exactly one reason.
        Assert.Equal(new AuditReason("3001", "renamed: für Tests"), Assert.Single(s.State.AuditReasons));
    }

    [Fact]
    public async Task PinnedMessagesCarryReferencesSnapshotsAndReactions() {
        await using var s = await StandInFixture.StartAsync();
        var dm = (Dm)await App(s).ChannelsRepository.GetAsync(3000);
        // All pages are flattened into one dictionary by id. ToDictionary throws on a duplicate,
        // so no message may appear on two pages.
        var pins = (await dm.GetPinnedMessagesAsync().ToListAsync()).SelectMany(p => p).ToDictionary(m => m.Id.Value);

        Assert.Equal((5001UL, MessageReferenceType.Default), (pins[5005].MessageReference!.MessageId.Value, pins[5005].MessageReference!.Type));
        var forward = pins[5006].MessageReference!;
        // A forward carries its source channel and guild, unlike the plain reply checked above.
        Assert.Equal((4001UL, 2002UL, (ulong?)1000, MessageReferenceType.Forward), (forward.MessageId.Value, forward.ChannelId.Value, forward.GuildId?.Value, forward.Type));
        var snapshot = Assert.Single(pins[5006].MessageSnapshots);
        Assert.Equal(("Rules: be kind.", MessageFlags.SuppressEmbeds, MessageType.Default), (snapshot.Content, snapshot.Flags, snapshot.Type));
        Assert.Equal(new DateTimeOffset(2024, 1, 1, 10, 6, 0, TimeSpan.Zero), snapshot.EditedAt);
        Assert.Equal(new Snowflake[] { 102 }, snapshot.Mentions);
        Assert.Equal(new Embed("Rules", "Be kind to each other.", "https://example.invalid/rules"), Assert.Single(snapshot.Embeds));
        Assert.Equal(new Attachment(7000, "rules.txt", "https://example.invalid/rules.txt", 120), Assert.Single(snapshot.Attachments));
        Assert.Equal(new Sticker(8000, "wave"), Assert.Single(snapshot.Stickers));
        // A Unicode emoji has a null id while a custom one has an id, and reactions keep their
        // order.
        Assert.Equal(new (ulong?, string, int, bool)[] { (null, "👍", 2, true), (9000, "party", 1, false) },
            pins[5001].Reactions.Select(r => (r.Emoji.Id?.Value, r.Emoji.Name, r.Count, r.Me)));
        Assert.Equal(new DateTimeOffset(2024, 1, 1, 10, 12, 0, TimeSpan.Zero), pins[5003].EditedAt);
    }
}
