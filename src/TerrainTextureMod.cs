/*
 * Repaints terrain splat weights around a point. ConvertToTerrainInts turns a world position into
 * an alphamap cell and stores it in DigPosX and DigPosY. DigTextureChange or FieldTextureChange
 * then rewrites layers 0 and 1 in a square around that cell. The cell is shared state on the
 * Instance singleton, so a conversion must come before each paint call, or the last stored cell is
 * reused.
 */
using UnityEngine;

public class TerrainTextureMod : MonoBehaviour
 {
 
  public static TerrainTextureMod Instance;

  /// <summary>
  /// Private and never assigned in this class, so it stays 0 and the painted square stays centred
  /// on the dig cell.
  /// </summary>
  private int OffSet;
  public int DigPosX;
  public int DigPosY;

  private Vector3 TerrainPositionTranslated;
  
  /// <summary>
  /// Normalises the position to 0..1 across the terrain, then scales it to cells. For example, a
  /// terrain at x=0 with size 1000 and alphamapHeight 512 maps a position at x=250 to 0.25 and
  /// DigPosY 128. World z feeds DigPosX, which indexes the first alphamap dimension.
  /// </summary>
  public void ConvertToTerrainInts (Vector3 position, Terrain terrain) {
    if (terrain == null) {
      TerrainPositionTranslated.x = ((position.x - terrain.transform.position.x) / terrain.terrainData.size.x); 
      TerrainPositionTranslated.z = ((position.z - terrain.transform.position.z) / terrain.terrainData.size.z);
      DigPosX = Mathf.RoundToInt(TerrainPositionTranslated.z * terrain.terrainData.alphamapWidth);
      DigPosY = Mathf.RoundToInt(TerrainPositionTranslated.x * terrain.terrainData.alphamapHeight);
    } else if (terrain != null) {
      TerrainPositionTranslated.x = ((position.x - terrain.transform.position.x) / terrain.terrainData.size.x); 
      TerrainPositionTranslated.z = ((position.z - terrain.transform.position.z) / terrain.terrainData.size.z);
      DigPosX = Mathf.RoundToInt(TerrainPositionTranslated.z * terrain.terrainData.alphamapWidth);
      DigPosY = Mathf.RoundToInt(TerrainPositionTranslated.x * terrain.terrainData.alphamapHeight);
    }
  }

  /// <summary>
  /// Overwrites a 5x5 block of cells (centre plus 2 each way) with mostly layer 1; the old weights
  /// of layers 0 and 1 are replaced, not blended.
  /// </summary>
  public void DigTextureChange(Terrain terrain){
    // Reads and later writes back the whole map, so each call costs the full alphamap size, not
    // just the 25 cells painted.
    float[,,] alphamaps = terrain.terrainData.GetAlphamaps(0,0,terrain.terrainData.alphamapWidth,terrain.terrainData.alphamapHeight);
    // The loop bounds are clamped to the array, so a centre near an edge paints only the cells
    // inside it.
    for (int i = Mathf.Max(DigPosY - OffSet - 2, 0); i <= Mathf.Min(DigPosY - OffSet + 2, alphamaps.GetLength(1) - 1); i++) {
      for (int j = Mathf.Max(DigPosX - OffSet - 2, 0); j <= Mathf.Min(DigPosX - OffSet + 2, alphamaps.GetLength(0) - 1); j++) {
        // Layer 0 draws from 0.3–0.4 and layer 1 from 0.7–0.8. Dividing by their sum makes the
        // pair total 1, so 0.35 and 0.75 become 0.318 and 0.682.
        float layer0Weight = (0.3f + Random.Range(0.0f, 0.1f));
        float layer1Weight = 0.7f + Random.Range(0.0f, 0.1f);

        float weightSum = layer0Weight + layer1Weight;

        alphamaps[j,i,0] = layer0Weight / weightSum;
        alphamaps[j,i,1] = layer1Weight / weightSum;
      }
    }
    terrain.terrainData.SetAlphamaps(0,0,alphamaps);
  }

  /// <summary>
  /// Same painting as DigTextureChange over a 13x13 square, the centre plus 6 cells each way.
  /// </summary>
  public void FieldTextureChange(Terrain terrain){
    float[,,] alphamaps = terrain.terrainData.GetAlphamaps(0,0,terrain.terrainData.alphamapWidth,terrain.terrainData.alphamapHeight);
    // A cell far outside the terrain gives an empty range. A DigPosY of -10 makes i run from 0 to
    // -4, so nothing is painted.
    for (int i = Mathf.Max(DigPosY - OffSet - 6, 0); i <= Mathf.Min(DigPosY - OffSet + 6, alphamaps.GetLength(1) - 1); i++) {
      for (int j = Mathf.Max(DigPosX - OffSet - 6, 0); j <= Mathf.Min(DigPosX - OffSet + 6, alphamaps.GetLength(0) - 1); j++) {
        float layer0Weight = (0.3f + Random.Range(0.0f, 0.1f));
        float layer1Weight = 0.7f + Random.Range(0.0f, 0.1f);

        float weightSum = layer0Weight + layer1Weight;

        alphamaps[j,i,0] = layer0Weight / weightSum;
        alphamaps[j,i,1] = layer1Weight / weightSum;
      }
    }
    terrain.terrainData.SetAlphamaps(0,0,alphamaps);
  }

  /// <summary>
  /// The most recently awakened instance becomes Instance.
  /// </summary>
  void Awake () {
    Instance = this;
  }

	// Use this for initialization
	void Start () {
	
	}
	
} 
