/*
 * Reports whether Unity runs the game on a mobile platform.
 */
using UnityEngine;

namespace PixelRun
{
	public static class Constants
	{
		public static bool IsMobile
		{
			get { return Application.isMobilePlatform; }
		}
	}
}
