// Stand-in for the Facebook SDK: what every answer carries.
namespace Facebook.Unity
{
	public interface IResult
	{
		string RawResult { get; }

		string Error { get; }

		bool Cancelled { get; }
	}
}
