/*
 * Moves this object once, when it starts, to a corner, an edge midpoint or the center of the main
 * camera's visible world rectangle, as chosen by m_position.
 */
namespace CasualUtilities
{
    using UnityEngine;

    /// <summary>
    /// The placement.
    /// </summary>
    public class Placement : MonoBehaviour
    {
        /// <summary>
        /// The position.
        /// </summary>
        public enum Position
        {
            /// <summary>
            /// The top.
            /// </summary>
            Top, 

            /// <summary>
            /// The left.
            /// </summary>
            Left, 

            /// <summary>
            /// The right.
            /// </summary>
            Right, 

            /// <summary>
            /// The bottom.
            /// </summary>
            Bottom, 

            /// <summary>
            /// The top left.
            /// </summary>
            TopLeft, 

            /// <summary>
            /// The top right.
            /// </summary>
            TopRight, 

            /// <summary>
            /// The bottom left.
            /// </summary>
            BottomLeft, 

            /// <summary>
            /// The bottom right.
            /// </summary>
            BottomRight, 

            /// <summary>
            /// The center.
            /// </summary>
            Center
        }

        /// <summary>
        /// The m_position.
        /// </summary>
        public Position m_position;

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            // ScreenWorldUtilities.Rect gives the main camera's view in world units and is
            // recomputed only when the camera, its view-projection matrix or its pixel rect
            // changes. Since Start runs once, the object does not follow later camera moves or
            // zooms.
            var screenRect = ScreenWorldUtilities.Rect();
            // The object goes to the world origin if m_position holds a value that no case
            // matches.
            var placementVector = Vector3.zero;
            switch (this.m_position)
            {
                // Corners pair xMin or xMax with yMin or yMax. For example, a rect at (-5,-3) with
                // size 10 by 6 gives TopRight (5,3,0) and BottomLeft (-5,-3,0).
                case Position.TopRight:
                {
                    placementVector = new Vector3(screenRect.xMax, screenRect.yMax, 0);
                    break;
                }

                case Position.TopLeft:
                {
                    placementVector = new Vector3(screenRect.xMin, screenRect.yMax, 0);
                    break;
                }

                // Edge midpoints take the rect center on the other axis. With the same rect, Top
                // is (0,3,0) and Left is (-5,0,0).
                case Position.Top:
                {
                    var center = screenRect.center;
                    placementVector = new Vector3(center.x, screenRect.yMax, 0);
                    break;
                }

                case Position.Left:
                {
                    placementVector = new Vector3(screenRect.xMin, screenRect.center.y, 0);
                    break;
                }

                case Position.Right:
                {
                    placementVector = new Vector3(screenRect.xMax, screenRect.center.y, 0);
                    break;
                }

                case Position.BottomRight:
                {
                    placementVector = new Vector3(screenRect.xMax, screenRect.yMin, 0);
                    break;
                }

                case Position.BottomLeft:
                {
                    placementVector = new Vector3(screenRect.xMin, screenRect.yMin, 0);
                    break;
                }

                case Position.Bottom:
                {
                    var center = screenRect.center;
                    placementVector = new Vector3(center.x, screenRect.yMin, 0);
                    break;
                }

                case Position.Center:
                {
                    var center = screenRect.center;
                    placementVector = new Vector3(center.x, screenRect.center.y, 0);
                    break;
                }
            }

            // Every case sets z to 0, so the object's previous world depth is replaced.
            this.transform.position = placementVector;
        }
    }
}
