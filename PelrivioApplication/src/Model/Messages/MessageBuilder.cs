namespace Pelrivio.Application.Model.Messages;

public class MessageBuilder
{
    private string? _content;

    public MessageBuilder WithContent(string content)
    {
        _content = content;
        return this;
    }

    public MessageCreate Build()
    {
        return new MessageCreate { Content = _content };
    }
}
