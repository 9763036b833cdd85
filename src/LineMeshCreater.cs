/*
 * Builds a flat ribbon mesh along a polyline. Each point gives two vertices, offset half the width
 * to either side along the cross product of its segment with the world vector, and consecutive
 * vertex pairs are joined by two triangles. Vertices are stored relative to the first point, so
 * the mesh belongs at posarray[0]. A nonzero nextNode turns the last pair toward the following
 * stroke.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineMeshCreater : MonoBehaviour
{

    /// <summary>
    /// mesh创建入口
    /// </summary>
    /// <param name="posarray">生成mesh的点的数列</param>
    /// <param name="width"></param>
    /// <param name="nextNode">mesh结尾的下一个节点的位置（为了方便一笔画的转折处理）</param>
    /// <returns></returns>
    public static Mesh GetMesh(Vector3[] posarray, float width, Vector3 world, Vector3 nextNode = new Vector3())
    {
        var mesh = new Mesh();

        DrawMesh(mesh, posarray, width, world, nextNode);
        return mesh;
    }

    public static void DrawMesh(Mesh mesh, Vector3[] posarray, float width, Vector3 world, Vector3 nextNode = new Vector3())
    {
        mesh.Clear();
        // Vertices must be set before triangles, since getTriangles is sized from vertexCount.
        mesh.vertices = getVertices(posarray, width, world, nextNode);
        mesh.triangles = getTriangles(mesh.vertexCount);
        mesh.RecalculateNormals();

    }
    private static Vector3[] getVertices(Vector3[] posarray, float width, Vector3 world, Vector3 nextNode = new Vector3())
    {
        Vector3[] vertices = new Vector3[posarray.Length * 2];
        for (int i = 0; i < posarray.Length; i++)
        {
            Vector3 dir = Vector3.zero;

            if (i > 0 && i < posarray.Length - 1)
            {
                Vector3 nextcross = Vector3.zero;
                Vector3 lastcross = Vector3.zero;
                getCross(posarray[i - 1] - posarray[i], world, ref lastcross);
                getCross(posarray[i + 1] - posarray[i], world, ref nextcross);
                nextcross = -nextcross;
                // Interior points average the side vectors of both neighbouring segments, which
                // softens the corner.
                dir = (nextcross + lastcross) / 2;
            }
            else if (i == posarray.Length - 1)
            {
                // A zero nextNode counts as absent, and the last point then uses its previous
                // segment.
                if (nextNode != Vector3.zero)
                {
                    getCross(nextNode - posarray[i], world, ref dir);
                    dir = -dir;
                }
                else
                {
                    getCross(posarray[i - 1] - posarray[i], world, ref dir);
                }
            }
            else
            {
                getCross(posarray[i + 1] - posarray[i], world, ref dir);
                dir = -dir;
            }
            vertices[i * 2] = dir * (width / 2) + posarray[i] - posarray[0];
            vertices[i * 2 + 1] = -dir * (width / 2) + posarray[i] - posarray[0];
        }
        return vertices;
    }

    private static void getCross(Vector3 a, Vector3 b, ref Vector3 vector)
    {
        // This is the cross product a×b, normalized. A segment parallel to world yields a zero
        // vector, which puts both of that point's vertices on the point itself.
        vector = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x).normalized;
    }

    private static int[] getTriangles(int count)
    {
        List<int> indexlist = new List<int>();
        // Example: 3 points give 6 vertices; i takes the values 0 and 2, producing triangles
        // (0,1,2), (1,3,2), (2,3,4) and (3,5,4).
        for (int i = 0; i < count - 2; i += 2)
        {
            int a = i;
            int b = i + 1;
            int c = i + 2;
            indexlist.Add(a);
            indexlist.Add(b);
            indexlist.Add(c);
            a = i + 1;
            b = i + 3;
            c = i + 2;
            indexlist.Add(a);
            indexlist.Add(b);
            indexlist.Add(c);
        }
        return indexlist.ToArray();
    }
}
