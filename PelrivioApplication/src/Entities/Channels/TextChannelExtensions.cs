/*
 * Convenience overloads that turn a string or a builder callback into a MessageCreate and send it
 * through the channel.
 */
using Pelrivio.Application.Entities.Messages;
using Pelrivio.Application.Model.Messages;

namespace Pelrivio.Application.Entities.Channels;

public static class TextChannelExtensions
{
    public static Task<Message> SendMessageAsync(this ITextChannel channel, string message)
    {
        return channel.SendMessageAsync(new MessageCreate { Content = message });
    }

    public static Task<Message> SendMessageAsync(this ITextChannel channel, Action<MessageBuilder> builder)
    {
        var b = new MessageBuilder();
        // The callback fills the builder before Build produces the message.
        builder(b);
        return channel.SendMessageAsync(b.Build());
    }
}
