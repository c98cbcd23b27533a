/*
 * An in-app item that also carries its store id.
 */
using System;

namespace PixelRun
{
	[Serializable]
	public class InAppDataWithId : InAppData
	{
		public string Id;
	}
}
