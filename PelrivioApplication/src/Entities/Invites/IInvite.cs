namespace Pelrivio.Application.Entities.Invites;

public interface IInvite
{
    string Code { get; }
    DateTimeOffset CreatedAt { get; }
}
