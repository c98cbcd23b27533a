// Stand-in for the engine's bridge to Android Java objects: records the calls made on an object;
// an activity's startActivity prints the intent it is given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string _className;

		private readonly List<object[]> _calls = new List<object[]>();

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
		}

		/// <summary>
		/// Unity calls the Java method and returns its result. Here the call is only recorded and
		/// the object itself is returned, so chained builder calls work, but a T such as string or
		/// int throws InvalidCastException.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args)
		{
			_calls.Add(new object[] { methodName }.Concat(args).ToArray());
			if (methodName == "startActivity")
			{
				AndroidJavaObject intent = (AndroidJavaObject)args[0];
				Console.WriteLine(string.Format("[Android] startActivity action={0} type={1} extras={{{2}}}",
					intent.Last("setAction"), intent.Last("setType"),
					string.Join(", ", intent._calls.Where(c => (string)c[0] == "putExtra").Select(c => c[1] + "=" + OneLine(c[2])))));
			}
		}

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(string))
			{
				// Android names its intent constants so: ACTION_SEND = "android.intent.action.SEND".
				int split = fieldName.IndexOf('_');
				return (T)(object)("android.intent." + fieldName.Substring(0, split).ToLowerInvariant() + "." + fieldName.Substring(split + 1));
			}
			return (T)(object)new AndroidJavaObject(_className + "." + fieldName);
		}

		private object Last(string methodName)
		{
			object[] call = _calls.LastOrDefault(c => (string)c[0] == methodName);
			return call == null ? null : OneLine(call[1]);
		}

		private static string OneLine(object value)
		{
			return Convert.ToString(value).Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
		}
	}
}
