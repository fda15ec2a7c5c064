// Stand-in replacement for RVP.CameraControl (outside chase camera): follows its target from behind and above.
using UnityEngine;

namespace RVP
{
    public class CameraControl : MonoBehaviour
    {
        public Transform target;
        public float height = 2f;
        public float distance = 6f;

        public void Initialize()
        {
            LateUpdate();
        }

        void LateUpdate()
        {
            if (target != null)
            {
                transform.position = target.position + new Vector3(0, height, -distance);
            }
        }
    }
}
