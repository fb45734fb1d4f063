using UnityEngine;
using UnityEngine.UI;
public class SearchLight : Image
{
    private Material baseMaterial;
    private Material material;

    public override Material materialForRendering
    {
        get
        {
            // NotEqual inverts a parent Mask's stencil test, so the image draws only outside the
            // mask. A new material is created only when the base material changes.
            Material current = base.materialForRendering;
            if (material == null || baseMaterial != current)
            {
                baseMaterial = current;
                material = new Material(baseMaterial);
                material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return material;
        }
    }

}
