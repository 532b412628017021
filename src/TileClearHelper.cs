/*
 * Clears every tile from the Tilemap on this same GameObject on demand.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileClearHelper : MonoBehaviour
{
    private Tilemap _points;

    public void ClearAllPoint()
    {
        _points = GetComponent<Tilemap>();
        _points.ClearAllTiles();
    }
}
