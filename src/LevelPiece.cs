using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// One stretch of level, laid with its pivot on the left edge and size.x wide.
/// </summary>
public class LevelPiece : MonoBehaviour
{
	public Vector2 size;
	public float floorHight;

	public List<CorgiController> CatsOutsideOnLeft()
	{
		return EnemiesRegister.enemies.FindAll(y => IsUnderThis(y.transform) && y.transform.position.x < transform.position.x);
	}

	public List<CorgiController> CatsOutsideOnRight()
	{
		return EnemiesRegister.enemies.FindAll(y => IsUnderThis(y.transform) && y.transform.position.x > transform.position.x + size.x);
	}

	public void ParentThis(List<CorgiController> cats)
	{
		cats.ForEach(y => y.transform.parent = transform);
	}

	bool IsUnderThis(Transform t)
	{
		while (t != null && t != transform)
			t = t.parent;
		return t != null;
	}
}
