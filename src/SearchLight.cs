using UnityEngine;
using UnityEngine.UI;
public class SearchLight : Image
{
    public override Material materialForRendering
    {
        get
        {
            // NotEqual inverts a parent Mask's stencil test, so the image draws only outside the
            // mask. A new material is created on every read.
            Material material = new Material(base.materialForRendering);
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return material;
        }
    }

}
