// Stand-in for the 2D platformer kit: component singletons (MoreMountains.Tools).
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>Scene singleton: Instance is the live one, else the one in the scene, else a new one.</summary>
	public class Singleton<T> : MonoBehaviour where T : Component
	{
		protected static T _instance;

		public static T Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<T>();
					if (_instance == null)
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}

		/// <summary>True when there is no live instance; never creates one.</summary>
		public static bool IsNull { get { return _instance == null; } }

		protected virtual void Awake() {
			_instance = this as T;
		}
	}

	/// <summary>Singleton kept across scene loads; a later duplicate destroys its own object.</summary>
	public class PersistentSingleton<T> : Singleton<T> where T : Component
	{
		protected override void Awake() {
			if (_instance != null && _instance != this) {
				Destroy(gameObject);
				return;
			}
			_instance = this as T;
			DontDestroyOnLoad(transform.root.gameObject);
		}
	}
}
