namespace CasualUtilities
{
    using UnityEngine;

    /// <summary>
    /// Extensions for the direction type.
    /// </summary>
    public static class DirectionsExtension
    {
        /// <summary>
        /// Returns the unit vector of the given direction.
        /// </summary>
        /// <param name="p_direction">
        /// The direction
        /// </param>
        /// <returns>
        /// The <see cref="Vector3"/>.
        /// </returns>
        public static Vector3 Vector(this Direction p_direction)
        {
            switch (p_direction)
            {
                case Direction.None:
                    return new Vector3(0, 0, 0);

                case Direction.Center:
                    return new Vector3(0, 0, 0);

                case Direction.Up:
                    return new Vector3(0, 1, 0);

                case Direction.Down:
                    return new Vector3(0, -1, 0);

                case Direction.Left:
                    return new Vector3(-1, 0, 0);

                case Direction.Right:
                    return new Vector3(1, 0, 0);

                default:
                    return new Vector3(0, 0, 0);
            }
        }
    }
}
