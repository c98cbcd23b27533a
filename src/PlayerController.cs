/*
 * Holds the player's tuning values, set in the inspector and changeable at runtime; it moves
 * nothing itself, and Player reads MoveSpeed each frame.
 */
using UnityEngine;

namespace PixelRun
{
	public class PlayerController : MonoBehaviour
	{
		#region Fields
		[SerializeField]
		private float _moveSpeed;
		[SerializeField]
		private float _jumpHeight;
		[SerializeField]
		private float _timeToJumpApex;
		[SerializeField]
		private ControlType _type;

		public float MoveSpeed
		{
			get { return _moveSpeed; }
			set { _moveSpeed = value; }
		}

		public float JumpHeight
		{
			get { return _jumpHeight; }
			set { _jumpHeight = value; }
		}

		public float TimeToJumpApex
		{
			get { return _timeToJumpApex; }
			set { _timeToJumpApex = value; }
		}

		public ControlType Type
		{
			get { return _type; }
			set { _type = value; }
		}
		#endregion
	}
}
