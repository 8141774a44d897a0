namespace CasualUtilities
{
    using UnityEngine;

    /// <summary>
    /// The screen world utilities.
    /// </summary>
    public static class ScreenWorldUtilities
    {
        /// <summary>
        /// The m_screen rect.
        /// </summary>
        private static Rect m_screenRect;

        /// <summary>
        /// The m_b initialized.
        /// </summary>
        private static bool m_bInitialized;

        /// <summary>
        /// The camera, view-projection matrix and pixel rect the cached rect was computed for.
        /// </summary>
        private static Camera m_lastCamera;

        private static Matrix4x4 m_lastViewProjection;

        private static Rect m_lastPixelRect;

        /// <summary>
        /// Returns a rectangle which is the absolute vertices (corners) of the main camera viewport
        /// </summary>
        /// <returns>
        /// The absolute rectangle of the viewport in the game engine world
        /// </returns>
        public static Rect Rect()
        {
            var camera = Camera.main;
            var viewProjection = camera.projectionMatrix * camera.worldToCameraMatrix;
            if (!m_bInitialized || camera != m_lastCamera || viewProjection != m_lastViewProjection
                || camera.pixelRect != m_lastPixelRect)
            {
                m_lastCamera = camera;
                m_lastViewProjection = viewProjection;
                m_lastPixelRect = camera.pixelRect;
                var leftmost = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
                var width = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, 0, 0)).x
                            - leftmost.x;
                var height = Camera.main.ScreenToWorldPoint(new Vector3(0, Camera.main.pixelHeight, 0)).y
                             - leftmost.y;

                m_screenRect = new Rect(leftmost.x, leftmost.y, width, height);
                m_bInitialized = true;
            }

            return m_screenRect;
        }

        /// <summary>
        /// The screen width.
        /// </summary>
        /// <returns>
        /// The <see cref="float"/>.
        /// </returns>
        public static float ScreenWidth()
        {
            return Camera.main.pixelWidth;
        }

        /// <summary>
        /// The screen height.
        /// </summary>
        /// <returns>
        /// The <see cref="float"/>.
        /// </returns>
        public static float ScreenHeight()
        {
            return Camera.main.pixelHeight;
        }

        /// <summary>
        /// The convert the given screen position to the world camera position.
        /// </summary>
        /// <param name="p_v3ScreenPosition">
        /// The p_v 3 screen position.
        /// </param>
        /// <returns>
        /// The <see cref="Vector3"/>.
        /// </returns>
        public static Vector3 ScreenToWorld(Vector3 p_v3ScreenPosition)
        {
            return Camera.main.ScreenToWorldPoint(p_v3ScreenPosition);
        }

        /// <summary>
        /// The position of the mouse in the world.
        /// </summary>
        /// <returns>
        /// The Mouse position
        /// </returns>
        public static Vector3 MousePositionInWorld()
        {
            var pos = Input.mousePosition;
            return ScreenToWorld(new Vector3(pos.x, Input.mousePosition.y, 0));
        }

        /// <summary>
        /// The world to screen.
        /// </summary>
        /// <param name="p_v3WorldPosition">
        /// The p_v 3 world position.
        /// </param>
        /// <returns>
        /// The <see cref="Vector3"/>.
        /// </returns>
        public static Vector3 WorldToScreen(Vector3 p_v3WorldPosition)
        {
            return Camera.main.WorldToScreenPoint(p_v3WorldPosition);
        }

        /// <summary>
        /// The is out of screen.
        /// </summary>
        /// <param name="p_v3WorldPosition">
        /// The p_v 3 world position.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsOutOfScreen(Vector3 p_v3WorldPosition)
        {
            var res = WorldToScreen(p_v3WorldPosition);
            return (res.x < 0 || res.x > ScreenWidth()) || (res.y < 0 || res.y > ScreenHeight());
        }
    }
}
