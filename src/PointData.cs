/*
 * Holds three integer ids that the Inspector sets on a scene object.
 */
using UnityEngine;

public class PointData : MonoBehaviour
{
    public int DungeonEventId;
    public int ZhanLiPinId;
    public int MonsterTeamId;
}
