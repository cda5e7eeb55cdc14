// Stand-in for VacuumShaders' VacuumShaders.CurvedWorld.CurvedWorld_Controller (outside code, not available here): the world bend
// and its pivot, state only (no shaders here).
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public Transform pivotPoint;

        [SerializeField]
        private Vector3 bend;

        public Vector3 GetBend()
        {
            return bend;
        }

        public void SetBend(Vector3 newBend)
        {
            bend = newBend;
        }
    }
}
