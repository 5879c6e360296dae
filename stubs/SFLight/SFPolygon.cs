// Replacement for Super Fast Light 2D's SFPolygon: a shadow-casting outline that holds its vertices.
using UnityEngine;

public class SFPolygon : MonoBehaviour
{
    public Vector2[] verts { get; set; } = new Vector2[0];
}
