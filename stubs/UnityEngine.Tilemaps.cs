// Stand-in for Unity's Tilemaps (UnityEngine.Tilemaps): a tilemap holds a tile per cell and asks the
// tile for its sprite through GetTileData.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public struct TileData
    {
        public Sprite sprite;
    }

    public interface ITilemap
    {
    }

    public class TileBase : ScriptableObject
    {
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
        }
    }

    public class Tilemap : MonoBehaviour, ITilemap
    {
        private readonly Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            _tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position)
        {
            return _tiles.GetValueOrDefault(position);
        }

        /// <summary>
        /// Asks the tile on every call in this stub, while Unity caches tile data when a tile is
        /// set or refreshed.
        /// </summary>
        public Sprite GetSprite(Vector3Int position)
        {
            var tileData = new TileData();
            GetTile(position)?.GetTileData(position, this, ref tileData);
            return tileData.sprite;
        }

        public void ClearAllTiles()
        {
            _tiles.Clear();
        }
    }
}
