// Stand-in for the Gamelogic extensions library: the two Transform extensions the game calls,
// each setting one coordinate.
using UnityEngine;

namespace Gamelogic
{
    public static class TransformExtensions
    {
        public static void SetLocalY(this Transform transform, float y)
        {
            var p = transform.localPosition;
            transform.localPosition = new Vector3(p.x, y, p.z);
        }

        public static void SetRotationZ(this Transform transform, float angle)
        {
            var e = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(e.x, e.y, angle);
        }
    }
}
