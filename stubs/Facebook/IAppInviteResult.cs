// Stand-in for the Facebook SDK: the answer to an invite.
namespace Facebook.Unity
{
	public interface IAppInviteResult : IResult
	{
	}
}
