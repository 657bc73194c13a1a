// Stand-in for the Ferr2D terrain kit: the vertex path of a terrain, wound clockwise.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour {
    public List<Vector2> pathVerts = new List<Vector2>();

    // The side of the shape that the edge start -> end faces on a clockwise path: going right is the
    // top, left the bottom, down the right side, up the left side. Callers pass (next, current).
    public static Ferr2DT_TerrainDirection GetDirection(Vector2 end, Vector2 start) {
        Vector2 d = end - start;
        if (d.x == 0 && d.y == 0) return Ferr2DT_TerrainDirection.None;
        if (Mathf.Abs(d.x) >= Mathf.Abs(d.y)) return d.x > 0 ? Ferr2DT_TerrainDirection.Top : Ferr2DT_TerrainDirection.Bottom;
        return d.y < 0 ? Ferr2DT_TerrainDirection.Right : Ferr2DT_TerrainDirection.Left;
    }
}

public enum Ferr2DT_TerrainDirection { Top, Left, Right, Bottom, None }
