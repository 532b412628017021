// Stand-in for Cinemachine: a target group is a list of weighted targets; no camera work.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineTargetGroup : MonoBehaviour
    {
        public Target[] m_Targets = new Target[0];

        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }
    }
}
