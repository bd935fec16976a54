namespace UnityStandardAssets.Utility
{
    using UnityEngine;

    public static class TransformExtensions
    {
        /// <summary>
        /// Moves the transform to the point's x and y and keeps its z.
        /// </summary>
        public static void SetPosition2D(this Transform transform, Vector3 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
