/*
 * Moves the player right each frame while it runs and turns trigger contacts into outcomes: gems
 * are picked up, fake objects are ignored, obstacles and death zones start the dying sequence, and
 * portals stop the player and hand over to the portal. Outcomes are reported through the public
 * Action fields, some only after an animation's duration has passed. Prepare must run before
 * Restart, since Restart returns to the position Prepare stored. Disable turns off both running
 * and contacts until Restart turns contacts back on.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PixelRun
{
	public class Player : LevelObject
	{
		#region Fields
		[SerializeField]
		private PlayerController _controller;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private float _appearDuration = 0.5f;
		[SerializeField]
		private float _teleportDuration = 0.5f;
		[SerializeField]
		private float _dyingDuration = 1f;

		public Action        OnPlayerAppeared;
		public Action        OnPlayerTeleported;
		public Action<float> OnPlayerStartDying;
		public Action        OnPlayerDied;

		public PlayerController Controller
		{
			get { return _controller; }
		}

		public Animator Animator
		{
			get { return _animator; }
		}

		public bool IsRunning
		{
			get { return _isRunning; }
			set
			{
				_isRunning = value;
				_animator.SetBool("Running", value);
			}
		}

		private Vector3 _startPosition;
		private bool _isRunning;
		private bool _contactsEnabled = true;
		#endregion

		#region Main
		private void Update()
		{
			if (_isRunning)
			{
				Vector3 position = transform.position;
				// Only x changes, scaled by frame time: MoveSpeed 4 at deltaTime 0.02 moves 0.08
				// units.
				position.x += _controller.MoveSpeed * Time.deltaTime;
				transform.position = position;
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			// After a death or a portal has disabled the player, further touches do nothing until
			// Restart.
			if (!_contactsEnabled)
			{
				return;
			}

			Gem gem = other.GetComponent<Gem>();
			if (gem != null)
			{
				gem.PickUp();
				return;
			}

			LevelObject levelObject = other.GetComponent<LevelObject>();
			// Gems are handled above, so IsFake is only consulted for other objects.
			if (levelObject != null && levelObject.IsFake)
			{
				return;
			}

			// levelObject may be null here; `is` is then false, so a collider with only a
			// DeathZoneController still kills.
			if (levelObject is Obstacle || other.GetComponent<DeathZoneController>() != null)
			{
				StartCoroutine(Die());
			}
			else if (levelObject is Portal)
			{
				// Disabling first stops the run and keeps any contacts made during the teleport
				// from counting.
				Disable();
				AnimateTeleportState();
				((Portal)levelObject).Interact();
			}
		}
		#endregion

		#region Logic
		public void Prepare()
		{
			_startPosition = transform.position;
		}

		public void Restart()
		{
			transform.position = _startPosition;
			IsRunning = false;
			_contactsEnabled = true;
		}

		public void Disable()
		{
			IsRunning = false;
			_contactsEnabled = false;
		}

		public void AnimateAppearState()
		{
			_animator.SetTrigger("Appear");
			// The handler returns the delegate only after the wait, so a listener attached during
			// the animation is still called.
			StartCoroutine(Wait(_appearDuration, () => OnPlayerAppeared));
		}

		public void AnimateIdleState()
		{
			_animator.SetTrigger("Idle");
		}

		public void AnimateTeleportState()
		{
			_animator.SetTrigger("Teleport");
			StartCoroutine(Wait(_teleportDuration, () => OnPlayerTeleported));
		}

		private IEnumerator Wait(float duration, Func<Action> handler)
		{
			yield return new WaitForSeconds(duration);

			Action action = handler();
			if (action != null)
			{
				action();
			}
		}

		private IEnumerator Die()
		{
			// Contacts are off from here on, so touching more obstacles while dying starts no
			// second Die.
			Disable();
			_animator.SetTrigger("Die");
			AudioManager.Instance.PlaySfx("PlayerDied");

			if (OnPlayerStartDying != null)
			{
				// The duration is passed so listeners can time their own effects to the death
				// animation.
				OnPlayerStartDying(_dyingDuration);
			}

			yield return new WaitForSeconds(_dyingDuration);

			if (OnPlayerDied != null)
			{
				OnPlayerDied();
			}
		}
		#endregion
	}
}
