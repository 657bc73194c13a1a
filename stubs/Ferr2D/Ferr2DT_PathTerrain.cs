// Stand-in for the Ferr2D terrain kit: a path terrain. Build records what it built (no meshes).
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour {
    public static float eddTopColliderOffset;
    public bool disableLeftSegments;
    public bool disableRightSegmets;
    public float pixelsPerUnit = 32;
    [SerializeField] Ferr2DT_TerrainMaterial material;

    public int BuildCount { get; private set; }
    public Ferr2DT_TerrainMaterial BuiltMaterial { get; private set; }

    public Ferr2D_Path Path {
        get {
            Ferr2D_Path path = GetComponent<Ferr2D_Path>();
            return path != null ? path : gameObject.AddComponent<Ferr2D_Path>();
        }
    }

    public void SetMaterial(Ferr2DT_TerrainMaterial material) {
        this.material = material;
    }

    /// <summary>
    /// In this stub fullBuild is ignored, unlike the real kit's Build, which passes it on.
    /// </summary>
    public void Build(bool fullBuild = true) {
        BuildCount++;
        BuiltMaterial = material;
    }
}
