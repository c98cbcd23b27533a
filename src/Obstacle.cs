/*
 * A level object whose RotationZ reads and writes only the z Euler angle, leaving x and y as they
 * are.
 */
using UnityEngine;

namespace PixelRun
{
	public class Obstacle : LevelObject
	{
		#region Fields
		public float RotationZ
		{
			get { return transform.eulerAngles.z; }
			set
			{
				Vector3 angles = transform.eulerAngles;
				angles.z = value;
				transform.eulerAngles = angles;
			}
		}
		#endregion
	}
}
