// Stand-in for the 2D platformer kit: weapons, the character's shooter and the input manager base.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class Weapon : MonoBehaviour
	{
		public enum Type { None, Shank, Shotgun, HuntingRifle, AK47Gold, BFG }

		public Type type;
	}

	public class CharacterShoot : MonoBehaviour
	{
		public Weapon CurrentWeapon;

		public void ChangeWeapon(Weapon newWeapon) {
			CurrentWeapon = newWeapon;
		}
	}

	/// <summary>Base of the game's input manager, which declares its own Instance.</summary>
	public class InputManager : MonoBehaviour
	{
		public static bool IsNull { get { return FindObjectOfType<InputManager>() == null; } }
	}
}
