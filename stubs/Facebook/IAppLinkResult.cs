// Stand-in for the Facebook SDK: the answer to an app-link request.
namespace Facebook.Unity
{
	public interface IAppLinkResult : IResult
	{
		string Url { get; }

		string TargetUrl { get; }
	}
}
