using UnityEngine;

/// <summary>
/// Scene singleton for terrain heights: digs into the terrain and reads its height. TerrainMain
/// is the tile under the player, kept up to date by PlayerMotor.
/// </summary>
public class TerrainModManager : MonoBehaviour {

    public static TerrainModManager Instance;

    public Terrain TerrainMain;

    /// <summary>
    /// Lowers a 5x5 patch of heightmap samples centred on the position by amount world units. Within
    /// 2 samples of a terrain edge the patch is moved inward, so it stays inside the heightmap.
    /// </summary>
    public void Dig (Vector3 position, Terrain terrain, float amount) {
        TerrainData data = terrain.terrainData;
        int x = Mathf.Clamp(Mathf.RoundToInt((position.x - terrain.transform.position.x) / data.size.x * (data.heightmapResolution - 1)), 2, data.heightmapResolution - 3);
        int z = Mathf.Clamp(Mathf.RoundToInt((position.z - terrain.transform.position.z) / data.size.z * (data.heightmapResolution - 1)), 2, data.heightmapResolution - 3);

        // Heights are stored [z, x] as 0..1 of size.y.
        float[,] heights = data.GetHeights(x - 2, z - 2, 5, 5);
        for (int i = 0; i < 5; i++) {
            for (int j = 0; j < 5; j++) {
                heights[i, j] -= amount / data.size.y;
            }
        }
        data.SetHeights(x - 2, z - 2, heights);
    }

    /// <summary>
    /// World height of TerrainMain's surface below the position.
    /// </summary>
    public float GetTerrainHeight (Vector3 position) {
        return TerrainMain.SampleHeight(position) + TerrainMain.transform.position.y;
    }

    void Awake () {
        Instance = this;
    }
}
