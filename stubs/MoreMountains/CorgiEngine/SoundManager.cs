// Stand-in for the 2D platformer kit: sound effects and background music.
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class SoundManager : PersistentSingleton<SoundManager>
	{
		public float SfxVolume = 1f;

		private float _musicVolume = 1f;
		private AudioSource _music;

		/// <summary>Also applied to the music playing now.</summary>
		public float MusicVolume {
			get { return _musicVolume; }
			set {
				_musicVolume = value;
				if (_music != null)
					_music.volume = value;
			}
		}

		/// <summary>Plays the clip once on a temporary object at location, removed when the clip ends unless it became the music.</summary>
		public AudioSource PlaySound(AudioClip clip, Vector3 location) {
			GameObject temp = new GameObject("TempAudio");
			temp.transform.position = location;
			AudioSource source = temp.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = SfxVolume;
			source.Play();
			StartCoroutine(RemoveWhenDone(source));
			return source;
		}

		IEnumerator RemoveWhenDone(AudioSource source) {
			yield return new WaitForSeconds(source.clip != null ? source.clip.length : 0f);
			if (source != null && source != _music)
				Destroy(source.gameObject);
		}

		/// <summary>Stops the previous music and loops the given source at MusicVolume.</summary>
		public void PlayBackgroundMusic(AudioSource musicAudioSource) {
			if (_music != null && _music != musicAudioSource) {
				_music.Stop();
				Destroy(_music.gameObject);
			}
			_music = musicAudioSource;
			_music.loop = true;
			_music.volume = MusicVolume;
			_music.Play();
		}
	}
}
