// Stand-in for the Ferr2D terrain kit: a terrain material asset (only its name matters here).
using UnityEngine;

public class Ferr2DT_TerrainMaterial : ScriptableObject {
}
