// Replacement of the RTS camera asset (RTS_Cam.RTS_Camera): only target following is kept.
using UnityEngine;

namespace RTS_Cam
{
    /// <summary>
    /// Once a target is set, the camera keeps its own height and follows the target's x/z each
    /// LateUpdate, until ResetTarget.
    /// </summary>
    public class RTS_Camera : MonoBehaviour
    {
        public Transform targetFollow;

        public void SetTarget(Transform target)
        {
            targetFollow = target;
        }

        public void ResetTarget()
        {
            targetFollow = null;
        }

        void LateUpdate()
        {
            if (targetFollow == null) return;
            Vector3 p = transform.position;
            transform.position = new Vector3(targetFollow.position.x, p.y, targetFollow.position.z);
        }
    }
}
