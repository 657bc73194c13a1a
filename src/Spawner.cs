/*
 * Holds lists of 2D points along which objects are placed, entered by hand or built from the top
 * edges of child Ferr2D terrains. FindTop discards the current paths and rebuilds them. Length
 * reports the combined length of all paths.
 */
using MoreMountains.CorgiEngine;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour {
    [System.Serializable]
    public class SpawningPath {
        public string name = "Path";
        public List<Vector3> path = new List<Vector3>();

        /// <summary>
        /// Sums the distances between consecutive points, ignoring z. For example, (0,0), (3,4),
        /// (3,10) gives 5 + 6 = 11, and a single point gives 0.
        /// </summary>
        public float PathLength {
            get {
                if (path.Count == 0)
                    return 0;

                float total = 0f;
                for(int i = 1; i < path.Count; i++){
                    total += Vector2.Distance(path[i], path[i-1]);
                }

                return total;
            }
        }
    }

    public class SpawnObjectOnPath{
        public SpawningPath spawningPath;
        public Transform parent;
        public List<GameObject> objects = new List<GameObject>();
    }

    public List<SpawningPath> spawningPaths = new List<SpawningPath>();
    public bool disableCats;
    public bool disableEditor;

    public float Length {
        get {
            float length = 0;
            spawningPaths.ForEach(y => {
                length += y.PathLength;
            });

            return length;
        }
    }

    public void FindTop() {
        spawningPaths = new List<SpawningPath>();

        Ferr2DT_PathTerrain[] paths = this.transform.GetComponentsInChildren
            <Ferr2DT_PathTerrain>();

        for (int i = 0; i < paths.Length; i++) {
            Ferr2DT_PathTerrain path = paths[i];
            Ferr2D_Path pp = path.gameObject.
                GetComponent<Ferr2D_Path>();

            if (pp.pathVerts.Count > 0) {
                SpawningPath spawningPath = null;

                for (int j = 0; j < pp.pathVerts.Count; j++) {
                    Vector2 current = pp.pathVerts[j];
                    // The last vertex pairs with the first, so the outline is treated as closed.
                    Vector2 next = pp.pathVerts[
                        j == pp.pathVerts.Count - 1 ? 0 : j + 1];

                    Ferr2DT_TerrainDirection direction = Ferr2D_Path.GetDirection(
                        next, current);

                    // Only the first Top edge adds its start point; each later Top edge adds just
                    // its end point, so each terrain yields at most one path.
                    if (direction == Ferr2DT_TerrainDirection.Top) {
                        if (spawningPath == null) {
                            spawningPath = new SpawningPath();
                            spawningPath.path = new List<Vector3>();
                            spawningPath.name = paths[i].name;
                        }

                        if (spawningPath.path.Count == 0) {
                            // Vertices are offset by the terrain's localPosition.
                            spawningPath.path.Add(current + 
                                                  (Vector2)path.transform.localPosition);
                        }

                        spawningPath.path.Add(next + (Vector2)path.transform.localPosition);
                    }
                }

                // A terrain with no Top edge adds no path.
                if (spawningPath != null)
                    spawningPaths.Add(spawningPath);
            }
        }
    }

    /// <summary>
    /// Adds a path with a single point at the origin, so its length is zero.
    /// </summary>
    public void AddNewPath(){
        SpawningPath path = new SpawningPath();
        path.path = new List<Vector3>(){
            Vector3.zero,
        };

        spawningPaths.Add(path);
    }
}
