/*
 * Holds a 3D position and offers its XY projection with z dropped.
 */
using UnityEngine;

namespace Test
{
    public class Vertex
    {
        public Vector3 position;

        public Vector2 GetPos2D_XY()
        {
            return new Vector2(position.x, position.y);
        }
    }
}
