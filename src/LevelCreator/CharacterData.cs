/*
 * Level data for the player's control type and movement tuning.
 */
using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class CharacterData
	{
		public ControlType Control;
		public float       MoveSpeed;
		public float       JumpHeight;
		public float       TimeToJumpApex;
	}
}
