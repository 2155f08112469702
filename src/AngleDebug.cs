/*
 * Draws a red editor gizmo line five units long from this object along the normalized angle; a
 * zero angle draws nothing visible.
 */
using UnityEngine;

public class AngleDebug : MonoBehaviour
{
    public Vector3 angle;
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + angle.normalized * 5f);
    }
}
