/*
 * Declares a static DrawHandlesBounds method taking bounds and a color; calling it has no effect.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DrawTool
{
    public static void DrawHandlesBounds(Bounds bounds, Color color)
    {
    }
}
