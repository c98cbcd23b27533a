/*
 * Moves the camera along the player's x once the player starts running, keeps y and z from a start
 * position computed from level data, and adds a random shake offset on top. Restart returns the
 * camera to the start, stops following and calls back after a delay.
 */
using System;
using System.Collections;
using PixelRun.LevelCreator;
using UnityEngine;

namespace PixelRun
{
	public class FollowCamera : MonoBehaviour
	{
		#region Fields
		[SerializeField]
		private Player _target;
		[SerializeField]
		private float _restartDelay = 0.5f;
		[SerializeField]
		private float _shakeAmount = 0.2f;

		public Vector2 LevelLength
		{
			get { return _levelLength; }
			set { _levelLength = value; }
		}

		public Vector2 Center
		{
			get { return new Vector2(_levelLength.x / 2f, _levelLength.y / 2f); }
		}

		public bool IsFollowing
		{
			get { return _isFollowing; }
			set { _isFollowing = value; }
		}

		private Vector2 _levelLength;
		private Vector3 _startPosition;
		private Vector3 _position;
		private Vector2 _shake;
		private bool _isFollowing;
		#endregion

		#region Main
		private void Update()
		{
			// Following latches on once the target runs, and only Restart turns it off.
			if (!_isFollowing && _target.IsRunning)
			{
				_isFollowing = true;
			}

			if (_isFollowing)
			{
				_position.x = _target.transform.position.x;
			}

			// The shake offset is added without changing the tracked position, so the camera ends
			// a shake exactly where it would have been.
			transform.position = new Vector3(_position.x + _shake.x, _position.y + _shake.y, _position.z);
		}
		#endregion

		#region Logic
		public void Prepare(CameraData data)
		{
			Vector2 start = data.Position.ToVector2();
			// The start is the level's camera position shifted by half the level length, so
			// LevelLength must be set first; (10,6) with length (20,12) gives (0,0).
			_startPosition = new Vector3(start.x - Center.x, start.y - Center.y, transform.position.z);
			_position = _startPosition;
			transform.position = _startPosition;
		}

		public void Restart(Action done)
		{
			_isFollowing = false;
			_position = _startPosition;
			transform.position = _startPosition;
			StartCoroutine(WaitRestart(done));
		}

		public void Shake(float duration)
		{
			StartCoroutine(Shaking(duration));
		}

		private IEnumerator WaitRestart(Action done)
		{
			yield return new WaitForSeconds(_restartDelay);

			done();
		}

		private IEnumerator Shaking(float duration)
		{
			for (float time = 0f; time < duration; time += Time.deltaTime)
			{
				_shake = new Vector2(UnityEngine.Random.Range(-_shakeAmount, _shakeAmount), UnityEngine.Random.Range(-_shakeAmount, _shakeAmount));
				yield return null;
			}

			// Reset once duration has passed, e.g. after 0.3 seconds of offsets within plus or
			// minus 0.2.
			_shake = new Vector2(0f, 0f);
		}
		#endregion
	}
}
