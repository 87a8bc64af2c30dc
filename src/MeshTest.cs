/*
 * Builds a cube mesh in code and assigns it to the MeshFilter on the same GameObject. There are
 * two ways to build it: one gives each face its own four vertices, and the other shares the eight
 * corners between faces. Start only runs the eight-corner version. A context-menu method logs the
 * current mesh's vertices, triangle indices and UV channels, so you can check what either builder
 * produced.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshTest : MonoBehaviour
{
    private MeshFilter m_MeshFilter;
    private MeshRenderer m_MeshRenderer;
    /// <summary>
    /// Half the edge length: every coordinate is ±Width, so the default of 1 gives a cube 2 units
    /// wide centred on the origin.
    /// </summary>
    public float Width = 1.0f;


    // Use this for initialization
    void Start()
    {
        m_MeshFilter = gameObject.GetComponent<MeshFilter>();
        m_MeshRenderer = gameObject.GetComponent<MeshRenderer>();

        CreatCubeMesh8();

    }
    /// <summary>
    /// Gives each of the six faces its own four corners, 24 vertices in all, so every face gets its
    /// own normals and a full 0..1 UV square.
    /// </summary>
    void CreatMesh24()
    {
        List<Vector3> verticesList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();
        List<int> index = new List<int>();

        // Vertices come in groups of four, one group per face. The loop below depends on each
        // group listing its face's corners in order around the face.
        verticesList.Add(new Vector3(-Width, -Width, -Width));
        verticesList.Add(new Vector3(-Width, Width, -Width));
        verticesList.Add(new Vector3(Width, Width, -Width));
        verticesList.Add(new Vector3(Width, -Width, -Width));
        verticesList.Add(new Vector3(-Width, Width, -Width));
        verticesList.Add(new Vector3(-Width, Width, Width));
        verticesList.Add(new Vector3(Width, Width, Width));
        verticesList.Add(new Vector3(Width, Width, -Width));
        verticesList.Add(new Vector3(-Width, Width, Width));
        verticesList.Add(new Vector3(-Width, -Width, Width));
        verticesList.Add(new Vector3(Width, -Width, Width));
        verticesList.Add(new Vector3(Width, Width, Width));
        verticesList.Add(new Vector3(-Width, -Width, Width));
        verticesList.Add(new Vector3(-Width, -Width, -Width));
        verticesList.Add(new Vector3(Width, -Width, -Width));
        verticesList.Add(new Vector3(Width, -Width, Width));
        verticesList.Add(new Vector3(-Width, -Width, -Width));
        verticesList.Add(new Vector3(-Width, -Width, Width));
        verticesList.Add(new Vector3(-Width, Width, Width));
        verticesList.Add(new Vector3(-Width, Width, -Width));
        verticesList.Add(new Vector3(Width, -Width, -Width));
        verticesList.Add(new Vector3(Width, Width, -Width));
        verticesList.Add(new Vector3(Width, Width, Width));
        verticesList.Add(new Vector3(Width, -Width, Width));

        // Steps one face (four vertices) at a time. Each face gets two triangles, (0,1,2) and
        // (0,2,3), and four UVs in the same order as its corners. For the second face (i = 4) the
        // indices are 4,5,6 and 4,6,7.
        for (int i = 0; i < verticesList.Count; i += 4)
        {
            index.Add(i + 0);
            index.Add(i + 1);
            index.Add(i + 2);
            index.Add(i + 0);
            index.Add(i + 2);
            index.Add(i + 3);

            uvList.Add(new Vector2(1, 0));
            uvList.Add(new Vector2(0, 0));
            uvList.Add(new Vector2(0, 1));
            uvList.Add(new Vector2(1, 1));

        }

        Mesh mesh = new Mesh()
        {
            vertices = verticesList.ToArray(),
            uv = uvList.ToArray(),
            triangles = index.ToArray()
        };

        // Normals are rebuilt after the triangles are set. Because faces share no vertices, each
        // face gets flat lighting.
        mesh.RecalculateNormals();


        // Assigns through sharedMesh, so the new mesh becomes this filter's asset rather than an
        // instance copy.
        m_MeshFilter.sharedMesh = mesh;

    }

    /// <summary>
    /// Builds the cube from 8 shared corners: indices 0-3 are the -z face and 4-7 the +z face. Each
    /// corner can carry only one UV, so the side faces cannot each map a full texture square.
    /// </summary>
    void CreatCubeMesh8()
    {
        List<Vector3> verticesList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();



        verticesList.Add(new Vector3(-Width, -Width, -Width));
        verticesList.Add(new Vector3(-Width, Width, -Width));
        verticesList.Add(new Vector3(Width, Width, -Width));
        verticesList.Add(new Vector3(Width, -Width, -Width));

        uvList.Add(new Vector2(1, 0));
        uvList.Add(new Vector2(0, 0));
        uvList.Add(new Vector2(0, 1));
        uvList.Add(new Vector2(1, 1));

        verticesList.Add(new Vector3(-Width, -Width, Width));
        verticesList.Add(new Vector3(-Width, Width, Width));
        verticesList.Add(new Vector3(Width, Width, Width));
        verticesList.Add(new Vector3(Width, -Width, Width));

        uvList.Add(new Vector2(0, 1));
        uvList.Add(new Vector2(1, 1));
        uvList.Add(new Vector2(1, 0));
        uvList.Add(new Vector2(0, 0));

        // 12 triangles (36 indices), two per face, all made from the 8 corners. The order of
        // corners inside each triangle decides which side of the face is rendered.
        int[] index = new int[] {
        0,1,2,
        0,2,3,
        1,5,6,
        1,6,2,
        4,6,5,
        4,7,6,
        4,0,3,
        4,3,7,
        0,4,5,
        0,5,1,
        3,2,6,
        3,6,7
        };

        // RecalculateNormals is not called here, so this mesh has no normals assigned.
        Mesh mesh = new Mesh()
        {
            vertices = verticesList.ToArray(),
            uv = uvList.ToArray(),
            triangles = index
        };
        m_MeshFilter.sharedMesh = mesh;
    }
    [ContextMenu("Test")]
    void Test()
    {
        // Reads whatever mesh the filter holds right now, whichever builder made it.
        Mesh mesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
        Debug.Log(mesh.subMeshCount);
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            Debug.Log(i + "==vertices==" + mesh.vertices[i]);
        }
        for (int i = 0; i < mesh.triangles.Length; i++)
        {
            Debug.Log(i + "==triangles==" + mesh.triangles[i]);
        }
        for (int i = 0; i < mesh.uv.Length; i++)
        {
            Debug.Log(i + "==uv==" + mesh.uv[i]);
        }
        for (int i = 0; i < mesh.uv2.Length; i++)
        {
            Debug.Log(i + "==uv2==" + mesh.uv2[i]);
        }
        for (int i = 0; i < mesh.uv3.Length; i++)
        {
            Debug.Log(i + "==uv3==" + mesh.uv3[i]);
        }
        for (int i = 0; i < mesh.uv4.Length; i++)
        {
            Debug.Log(i + "==uv4==" + mesh.uv4[i]);
        }
    }
}
