/*
 * A serializable x and y pair that converts to a Unity Vector2 when needed.
 */
using System;
using UnityEngine;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class SerializableVector2
	{
		public float x;
		public float y;

		public Vector2 ToVector2()
		{
			return new Vector2(x, y);
		}
	}
}
