/*
 * Static helper giving the horizontal distance between two points, ignoring height.
 */
using UnityEngine;

public class csHelpers : MonoBehaviour
{
    public static float GetDistanceXZ(Vector3 a, Vector3 b)
    {
        a = new Vector3(a.x, 0, a.z);
        b = new Vector3(b.x, 0, b.z);
        return Vector3.Distance(a, b);
    }

}
