using UnityEngine;
using UnityEngine.UI;
public class SearchLight : Image
{
    private Material baseMaterial;
    private Material stencilMaterial;

    public override Material materialForRendering
    {
        get
        {
            // NotEqual inverts a parent Mask's stencil test, so the image draws only outside the
            // mask. A new material is created only when the base material changes.
            Material current = base.materialForRendering;
            if (stencilMaterial == null || baseMaterial != current)
            {
                baseMaterial = current;
                stencilMaterial = new Material(baseMaterial);
                stencilMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return stencilMaterial;
        }
    }

}
