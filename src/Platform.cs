/*
 * A level object whose Sprite property reads and writes its required SpriteRenderer.
 */
using UnityEngine;

namespace PixelRun
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class Platform : LevelObject
	{
		#region Fields
		public Sprite Sprite
		{
			get { return GetComponent<SpriteRenderer>().sprite; }
			set { GetComponent<SpriteRenderer>().sprite = value; }
		}
		#endregion
	}
}
