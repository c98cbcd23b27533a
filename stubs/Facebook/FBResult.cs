// Stand-in for the Facebook SDK: the answer to a request (an app link or an invite).
namespace Facebook.Unity
{
	internal class FBResult : IAppLinkResult, IAppInviteResult
	{
		public FBResult(string url = null, string rawResult = null)
		{
			Url = url;
			TargetUrl = url;
			RawResult = rawResult;
		}

		public string Url { get; private set; }

		public string TargetUrl { get; private set; }

		public string RawResult { get; private set; }

		public string Error { get { return null; } }

		public bool Cancelled { get { return false; } }
	}
}
