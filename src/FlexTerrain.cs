/*
 * Makes a duplicate of this terrain object on layer 14 with its collider off, backed by a new
 * TerrainData that copies the resolutions, size, prototypes and heights. Each of the first five
 * splat layers' weights is moved to the layer SPLAT_TEXTURES higher and the original weight is
 * zeroed, so the copy is painted only with the upper set of splat layers. The source must
 * therefore hold at least ten splat layers.
 */
using UnityEngine;

public class FlexTerrain : MonoBehaviour {

	public const int SPLAT_TEXTURES = 5;
	public const int BIN_K = 11;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void copy() {
		GameObject groundCopy = (GameObject) Instantiate(gameObject,
			transform.position,
			transform.rotation);
		groundCopy.layer = 14;
		groundCopy.collider.enabled = false;
		TerrainData td = GetComponent<Terrain>().terrainData;
		TerrainData tdClone = new TerrainData();
		tdClone.SetDetailResolution(td.detailResolution, 8);
		tdClone.heightmapResolution = td.heightmapResolution;
		tdClone.alphamapResolution = td.alphamapResolution;
		tdClone.baseMapResolution = td.baseMapResolution;
		tdClone.size = td.size;
		tdClone.splatPrototypes = td.splatPrototypes;
		tdClone.treePrototypes = td.treePrototypes;
		tdClone.detailPrototypes = td.detailPrototypes;
		
		float[, ,] alphamaps = td.GetAlphamaps(0, 0, tdClone.alphamapWidth, tdClone.alphamapHeight);
		for (int x = 0; x < tdClone.alphamapWidth; x++)
			for (int y = 0; y < tdClone.alphamapHeight; y++) {
				for (int i = 0; i < SPLAT_TEXTURES; i++) {
					if (i == BIN_K)
						alphamaps[x, y, i + SPLAT_TEXTURES] = alphamaps[x, y, i] > 0 ? 1 : 0;
					else
						alphamaps[x, y, i + SPLAT_TEXTURES] = alphamaps[x, y, i];
					alphamaps[x, y, i] = 0;
				}
			}
		tdClone.SetAlphamaps(0, 0, alphamaps) ;
		
		tdClone.SetHeights(0, 0, td.GetHeights(0, 0, tdClone.heightmapResolution, tdClone.heightmapResolution));
		groundCopy.GetComponent<Terrain>().terrainData = tdClone;
	}
}
