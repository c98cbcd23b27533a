/*
 * A collectable level object: PickUp hides it, and only a real gem plays the collect sound and
 * raises OnPickedUp; Restart shows it again.
 */
using System;

namespace PixelRun
{
	public class Gem : LevelObject
	{
		#region Fields
		public Action OnPickedUp;
		#endregion

		#region Logic
		public void PickUp()
		{
			Active = false;
			if (!IsFake)
			{
				AudioManager.Instance.PlaySfx("GemCollected");
				if (OnPickedUp != null)
				{
					OnPickedUp();
				}
			}
		}

		public void Restart()
		{
			Active = true;
		}
		#endregion
	}
}
