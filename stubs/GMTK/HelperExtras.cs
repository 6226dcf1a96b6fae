// Stand-in for the GMTK utilities package: the helper maths the scripts call.
using UnityEngine;

namespace GMTK.Utilities
{
    public static class HelperExtras
    {
        public static bool IsInsideCameraViewport(Vector3 position)
        {
            Vector3 v = Camera.main.WorldToViewportPoint(position);
            return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }

        /// <summary>The point on the unit circle at the given angle in degrees.</summary>
        public static Vector2 GetNormalizedCircularPosition(float degrees) =>
            new Vector2(Mathf.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad));
    }
}
