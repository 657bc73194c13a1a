/*
 * Pins up to two vertices of the Ferr2D path terrain on this object to the left and right floor
 * edges of a level piece, pushed outward by the level offset, and then rebuilds the terrain. Each
 * pinned side also disables that side's edge segments.
 */
using UnityEngine;
using System;

public class AlignPointsToLevelPiece : MonoBehaviour {
	public LevelPiece levelPiece;
	private Ferr2DT_PathTerrain _pathTerrain;
	public int pointIdLeft = -1;
	public int pointIdRight = -1;
	private Vector2 _prevPosPointLeft;
	private Vector2 _prevPosPointRight;
	private float xOffset = 0.5f;
	// Use this for initialization
	void Start () {
		xOffset = GamePlayLevelManager.Instance.levelOffsets;
		UpdateContrain();
	}

	public void UpdateContrain(){
		if (_pathTerrain == null) {
			_pathTerrain = GetComponent<Ferr2DT_PathTerrain>();
		}

		if (_pathTerrain == null) {
			return;
		}
		// Gives the level piece's position relative to this terrain, so it can be used to place
		// path vertices.
		Vector2 segmentPos = new Vector2(levelPiece.transform.position.x, levelPiece.transform.position.y) - new Vector2(this.transform.position.x, this.transform.position.y);
		
		// An id of -1, or one past the vertex count, leaves that vertex alone and turns the left
		// edge segments back on.
		if (pointIdLeft != -1 && pointIdLeft < _pathTerrain.Path.pathVerts.Count) {
			_pathTerrain.Path.pathVerts[pointIdLeft] = segmentPos + new Vector2(- xOffset, levelPiece.floorHight);
			_pathTerrain.disableLeftSegments = true;
		} else {
			_pathTerrain.disableLeftSegments = false;
		}
		if (pointIdRight != -1 && pointIdRight < _pathTerrain.Path.pathVerts.Count) {
			// With size.x 10 and an offset of 0.5, the right vertex sits 10.5 to the right of the
			// piece origin, at floor height.
			_pathTerrain.Path.pathVerts[pointIdRight] = segmentPos + new Vector2(levelPiece.size.x + xOffset, levelPiece.floorHight);
			_pathTerrain.disableRightSegmets = true;
		} else {
			_pathTerrain.disableRightSegmets = false;
		}

		_pathTerrain.Build(true);
	}
}
