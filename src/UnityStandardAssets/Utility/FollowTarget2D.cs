/*
 * Each frame, moves this object to the target's position plus an offset through SetPosition2D, and
 * does nothing when there is no target.
 */
namespace UnityStandardAssets.Utility
{
    using UnityEngine;

    public class FollowTarget2D : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);

        void Update()
        {
            if (target == null) return;
            transform.SetPosition2D(target.position + offset);
        }
    }
}
