/*
 * Keeps a point inside the main orthographic camera's view.
 */
using UnityEngine;

namespace CommonFramework
{
    public static class CameraUtility
    {
        /// <summary>
        /// The point moved, if needed, inside the main orthographic camera's view (z kept).
        /// </summary>
        public static Vector3 ClampInCameraBounds(Vector3 position)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return position;
            }

            Vector3 center = camera.transform.position;
            float halfHeight = camera.orthographicSize;
            // orthographicSize is half the view height: with size 5 and aspect 1.6, halfWidth is
            // 8, so x 12 against a camera at x 0 clamps to 8.
            float halfWidth = halfHeight * camera.aspect;
            position.x = Mathf.Clamp(position.x, center.x - halfWidth, center.x + halfWidth);
            position.y = Mathf.Clamp(position.y, center.y - halfHeight, center.y + halfHeight);
            return position;
        }
    }
}
