/*
 * Plays music, sound effects and character sound through three serialized AudioSources. Effect
 * clips are loaded by name from Resources on each call, while the music and character sources are
 * paused and resumed in place.
 */
using UnityEngine;

namespace PixelRun
{
	/// <summary>
	/// Plays the game's sounds through its sources; clips are loaded by name from Resources.
	/// </summary>
	public class AudioManager : SingletonMonoBehaviour<AudioManager>
	{
		#region Fields
		[SerializeField]
		private AudioSource _musicSource;
		[SerializeField]
		private AudioSource _sfxSource;
		[SerializeField]
		private AudioSource _characterSource;
		[SerializeField]
		private string[]    _keyPressSounds = { "KeyPress1", "KeyPress2", "KeyPress3" };
		#endregion

		#region Methods
		public void PlaySfx(string name)
		{
			_sfxSource.PlayOneShot(Resources.Load<AudioClip>(name));
		}

		public void PlayRandomKeyPressSound()
		{
			// Random.Range with ints excludes the upper bound, so with three names it picks index
			// 0, 1 or 2.
			PlaySfx(_keyPressSounds[Random.Range(0, _keyPressSounds.Length)]);
		}

		public void PauseMusic(bool pause)
		{
			if (pause)
			{
				_musicSource.Pause();
			}
			else
			{
				_musicSource.UnPause();
			}
		}

		public void PauseCharacterSound()
		{
			_characterSource.Pause();
		}

		public void ResumeCharacterSound()
		{
			_characterSource.UnPause();
		}
		#endregion
	}
}
