using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Tool
{
    /// <summary>
    /// Reverses the normal Image stencil test, so it draws only where the enclosing masks have not
    /// set stencil bits.
    /// </summary>
    class MaskImage : Image
    {
        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            var toUse = baseMaterial;
            if (m_ShouldRecalculateStencil)
            {
                var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
                // A non-maskable image gets depth 0, so no stencil material is made.
                m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
                m_ShouldRecalculateStencil = false;
            }

            // if we have a enabled Mask component then it will
            // generate the mask material. This is an optimization
            // it adds some coupling between components though :(
            Mask maskComponent = GetComponent<Mask>();
            if (m_StencilValue > 0 && (maskComponent == null || !maskComponent.IsActive()))
            {
                // NotEqual replaces the usual Equal. At depth 2, ref and read mask are (1 << 2) -
                // 1 = 3. Write mask 0 leaves the stencil unchanged.
                var maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                // Releases the previous material's reference before it is replaced.
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                toUse = m_MaskMaterial;
            }
            return toUse;
        }
    }

}
