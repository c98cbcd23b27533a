/*
 * ToEnum parses an exact, case-sensitive enum name, throwing on unknown ones; EscapeUrl
 * percent-encodes a string.
 */
using System;

namespace PixelRun
{
	public static class StringExtension
	{
		public static T ToEnum<T>(this string value) where T : struct
		{
			return (T)Enum.Parse(typeof(T), value);
		}

		public static string EscapeUrl(this string value)
		{
			return Uri.EscapeDataString(value);
		}
	}
}
