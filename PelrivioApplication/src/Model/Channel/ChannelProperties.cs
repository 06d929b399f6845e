namespace Pelrivio.Application.Model.Channel;

/// <summary>
/// The changes to a guild channel; a null member stays as it is.
/// </summary>
public class ChannelProperties
{
    public string? Name { get; set; }
}

public class CategoryProperties : ChannelProperties;

public class LinkChannelProperties : ChannelProperties;

public class TextChannelProperties : ChannelProperties;
