/*
 * Holds one object's camera pull strength and pull radius for the target controller. It also runs
 * in edit mode, scaling an optional marker quad to the radius diameter.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraMagnetProperty : MonoBehaviour
{
    [Range(0.1f,50)]
    public float MagnetStrength = 5;
    [Range(0.1f,50)]
    public float Proximity = 5;
    public Transform ProximityVisualization;

    [HideInInspector]
    public Transform myTransform;

    void Start()
    {
        myTransform = transform;
    }

    void Update()
    {
        if (ProximityVisualization != null)
        {
            // The marker scale is the diameter, so Proximity 5 gives a 10 by 10 quad.
            ProximityVisualization.localScale = new Vector3(Proximity*2, Proximity*2, 1);
        }
    }
}
