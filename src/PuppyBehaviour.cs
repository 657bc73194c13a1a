/*
 * CharacterBehavior subclass with no members of its own; it acts exactly as its base does.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class PuppyBehaviour : CharacterBehavior {
	
}
