// Stand-in for the Chartboost ad SDK: the named places an ad is shown at.
namespace ChartboostSDK
{
	public class CBLocation
	{
		private readonly string _name;

		private CBLocation(string name)
		{
			_name = name;
		}

		public static readonly CBLocation Startup = new CBLocation("Startup");

		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

		public override string ToString()
		{
			return _name;
		}
	}
}
