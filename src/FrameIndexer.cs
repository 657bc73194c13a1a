/*
 * Exposes a float frame index as an int cut toward zero, so 2.9 reads as 2.
 */
using UnityEngine;

public class FrameIndexer : MonoBehaviour {
	public float frameIndex;

	public int FrameIndex { get { return (int)frameIndex; } }

}
