/*
 * Tile asset whose drawn sprite is its look field, set before base tile data is filled in.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu]
public class PointTile : TileBase
{
    public string markType = "";

    public Sprite look;

    public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
    {
        tileData.sprite = look;
        base.GetTileData(position, tilemap, ref tileData);
    }
}
