/*
 * Sets camera target-group weights from distance. Target 0 is the player. Each other target i gets
 * a weight that rises as it comes closer to the player inside its magnet's radius, and the weight
 * is zero outside that radius.
 */
using UnityEngine;
using Cinemachine;

public class CameraMagnetTargetController : MonoBehaviour
{
    public CinemachineTargetGroup targetGroup;
    private int playerIndex;
    private CameraMagnetProperty[] cameraMagnets;

    // Start is called before the first frame update
    void Start()
    {
        // Magnets are paired with targets by order: magnet i-1 drives target i, so the number and
        // order of child magnets must match the group's targets after the player.
        cameraMagnets = GetComponentsInChildren<CameraMagnetProperty>();
        playerIndex = 0;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 1; i < targetGroup.m_Targets.Length; i++)
        {
            float distance = (targetGroup.m_Targets[playerIndex].target.position - targetGroup.m_Targets[i].target.position).magnitude;
            
            // The weight falls linearly from MagnetStrength at zero distance to 0 at the radius.
            // For example, with strength 5, Proximity 5 and distance 2, the weight is 5*(1-0.4)=3.
            if (distance < cameraMagnets[i - 1].Proximity)
            {
                targetGroup.m_Targets[i].weight = cameraMagnets[i-1].MagnetStrength * (1 - distance / cameraMagnets[i-1].Proximity);
            }
            else
            {
                targetGroup.m_Targets[i].weight = 0;
            }
        }
    }
}
