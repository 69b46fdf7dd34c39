/*
 * On Awake, rotates every vertex of this object's mesh 180 degrees about the local Y axis and
 * recalculates normals, turning the model around its pivot.
 */
using UnityEngine;

public class RotatePivot180 : MonoBehaviour {
    Quaternion Rotation;
    void Awake()
    {
        Rotation = Quaternion.AngleAxis(180, Vector3.up);
        Mesh Mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] Vertices = Mesh.vertices;
        for (int i = 0; i < Vertices.Length; i++)
        {
            Vertices[i] = Rotation * Vertices[i];
            Mesh.vertices = Vertices;
            Mesh.RecalculateNormals();
        }
    }
}
