/*
 * Gives every mesh vertex the same colour through a per-vertex array assigned to mesh.colors.
 */
using UnityEngine;


public static class Extension
{
    public static void ChangeVertexColor(this Mesh mesh, Color color)
    {
        Color[] colors = new Color[mesh.vertices.Length];
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            colors[i] = color;
        }
        mesh.colors = colors;
    }




}
