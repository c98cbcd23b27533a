// Stand-in for the engine (Unity): the rendering, physics, animation and sound components the game
// touches; they keep their state, and sound prints what it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		private Sprite _sprite;

		public Sprite sprite
		{
			get { return _sprite; }
			set { _sprite = value; }
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private RuntimeAnimatorController _controller;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return _controller; }
			set { _controller = value; }
		}

		// The stand-in plays no animation, so a trigger changes nothing.
		public void SetTrigger(string name)
		{
		}

		public void SetBool(string name, bool value)
		{
			_bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return _bools.TryGetValue(name, out value) && value;
		}
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("[Audio] " + clip.name);
		}

		public void Pause()
		{
			Console.WriteLine("[Audio] Pause " + name);
		}

		public void UnPause()
		{
			Console.WriteLine("[Audio] UnPause " + name);
		}
	}
}
