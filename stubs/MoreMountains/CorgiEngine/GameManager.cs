// Stand-in for the 2D platformer kit: the game manager (player reference and pause state).
using System;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class GameManager : Singleton<GameManager>
	{
		/// <summary>Raised with the new state whenever Paused changes.</summary>
		public event Action<bool> evtGamePaused;

		private CharacterBehavior _player;
		private bool _paused;

		/// <summary>The scene's character, found on first use.</summary>
		public CharacterBehavior Player {
			get {
				if (_player == null)
					_player = FindObjectOfType<CharacterBehavior>();
				return _player;
			}
			set { _player = value; }
		}

		public bool Paused {
			get { return _paused; }
			set {
				if (_paused == value)
					return;
				_paused = value;
				if (evtGamePaused != null)
					evtGamePaused(value);
			}
		}

		public void Pause() {
			Paused = true;
		}

		public void UnPause() {
			Paused = false;
		}

		public WaitUntil WaitUntilIsUnPaused() {
			return new WaitUntil(() => !Paused);
		}
	}
}
