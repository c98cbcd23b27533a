/*
 * Once Interact is called, raises OnTeleportStarted, waits _teleportDuration seconds and raises
 * OnTeleportFinished; Restart stops a pending teleport so the finished event is not raised.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PixelRun
{
	public class Portal : LevelObject
	{
		#region Fields
		[SerializeField]
		private float _teleportDuration = 0.5f;

		public Action OnTeleportStarted;
		public Action OnTeleportFinished;
		#endregion

		#region Logic
		public void Interact()
		{
			StartCoroutine(Teleport());
		}

		public void Restart()
		{
			StopAllCoroutines();
		}

		private IEnumerator Teleport()
		{
			if (OnTeleportStarted != null)
			{
				OnTeleportStarted();
			}

			yield return new WaitForSeconds(_teleportDuration);

			if (OnTeleportFinished != null)
			{
				OnTeleportFinished();
			}
		}
		#endregion
	}
}
