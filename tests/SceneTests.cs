/*
 * Builds two other scenes and checks them: after "move player 2 0", the target group's weights and
 * a magnet visual's scale must match, and a painted point tile must show its sprite until
 * ClearAllPoint removes it.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using Cinemachine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void MagnetsWeighByDistanceWithinTheirProximity()
    {
        Scenes.Build("magnets");
        Scenes.Do("move player 2 0");
        Scenes.Do("run 0.1");
        var targets = Scenes.Find("TargetGroup").GetComponent<CinemachineTargetGroup>().m_Targets;
        // Weight 3 is compared to three decimal places, while weight 0 is compared exactly.
        Assert.Equal(3, targets[1].weight, 3);
        Assert.Equal(0, targets[2].weight);
        Assert.Equal(new Vector3(10, 10, 1), Scenes.Find("magnetA/visual").localScale);
    }

    [Fact]
    public void PaintedPointsShowTheirLookUntilCleared()
    {
        Scenes.Build("tiles");
        Scenes.Do("paint Points 2 1 town");
        var points = Scenes.Find("Points").GetComponent<Tilemap>();
        Assert.Equal("town_icon", points.GetSprite(new Vector3Int(2, 1, 0)).name);
        Scenes.Do("call Points ClearAllPoint");
        Assert.Null(points.GetTile(new Vector3Int(2, 1, 0)));
    }
}
