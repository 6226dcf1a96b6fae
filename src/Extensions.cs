using UnityEngine;

namespace Utility
{
    public static class Extensions
    {
        /// <summary>
        /// The unit direction from one point to another.
        /// </summary>
        public static Vector2 DirectionTo(this Vector3 from, Vector3 to) => ((Vector2)(to - from)).normalized;
    }
}
