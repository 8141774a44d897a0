/*
 * Six directions, including None and Center, numbered from 0 in declaration order.
 */
using UnityEngine;

namespace CasualUtilities
{
    public enum Direction
    {
        None,
        Center,
        Up,
        Down,
        Left,
        Right
    }
}
