/*
 * Base for objects placed in a level, mapping their state onto the GameObject and its transform.
 * Active is the object's own active flag, Position keeps the z value, and the fake flag is stored
 * alongside.
 */
using UnityEngine;

namespace PixelRun
{
	[RequireComponent(typeof(Collider2D))]
	public class LevelObject : MonoBehaviour
	{
		#region Fields
		private bool _isFake;

		public bool Active
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public Vector2 Position
		{
			get { return new Vector2(transform.position.x, transform.position.y); }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public bool Flipped
		{
			get { return transform.localScale.x < 0f; }
			set
			{
				Vector3 scale = transform.localScale;
				// The sign of scale.x holds the flip and its size is kept, so 2 becomes -2 and
				// then 2 again.
				scale.x = Mathf.Abs(scale.x) * (value ? -1f : 1f);
				transform.localScale = scale;
			}
		}

		public bool IsFake
		{
			get { return _isFake; }
			set { _isFake = value; }
		}
		#endregion
	}
}
