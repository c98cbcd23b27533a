/*
 * Keeps the death zone's start height from level data and moves it back there on Restart; x and z
 * stay where the object stood when Prepare ran.
 */
using PixelRun.LevelCreator;
using UnityEngine;

namespace PixelRun
{
	[RequireComponent(typeof(Collider2D))]
	public class DeathZoneController : MonoBehaviour
	{
		#region Fields
		private Vector3 _startPosition;
		#endregion

		#region Logic
		public void Prepare(DeathZoneData data)
		{
			_startPosition = new Vector3(transform.position.x, data.PositionY, transform.position.z);
			Restart();
		}

		public void Restart()
		{
			transform.position = _startPosition;
		}
		#endregion
	}
}
