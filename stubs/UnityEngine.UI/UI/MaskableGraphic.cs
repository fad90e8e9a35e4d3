// Stand-in for Unity's UI package (com.unity.ugui): MaskableGraphic, a Graphic that a Mask can clip; works out its stencil depth from the Masks above it.
using System;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic, IMaskable, IMaterialModifier
    {
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool>
        {
        }

        protected bool m_ShouldRecalculateStencil = true;
        protected Material m_MaskMaterial;
        protected int m_StencilValue;

        [SerializeField]
        private bool m_Maskable = true;

        [SerializeField]
        private CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

        private bool m_Culled;

        protected MaskableGraphic()
        {
        }

        public CullStateChangedEvent onCullStateChanged
        {
            get { return m_OnCullStateChanged; }
            set { m_OnCullStateChanged = value; }
        }

        public bool maskable
        {
            get { return m_Maskable; }
            set
            {
                if (value == m_Maskable)
                {
                    return;
                }
                m_Maskable = value;
                m_ShouldRecalculateStencil = true;
                SetMaterialDirty();
            }
        }

        // Inside n active Masks the graphic draws with a stencil material that tests the n mask bits.
        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            Material toUse = baseMaterial;
            if (m_ShouldRecalculateStencil)
            {
                Transform rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
                m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
                m_ShouldRecalculateStencil = false;
            }
            Mask maskComponent = GetComponent<Mask>();
            if (m_StencilValue > 0 && (maskComponent == null || !maskComponent.IsActive()))
            {
                Material maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.Equal, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                toUse = m_MaskMaterial;
            }
            return toUse;
        }

        /// <summary>
        /// Culls only when validRect is false and ignores clipRect; Unity's version also culls a
        /// graphic whose rect lies outside the clip rect, and it sets canvasRenderer.cull.
        /// </summary>
        public virtual void Cull(Rect clipRect, bool validRect)
        {
            bool cull = !validRect;
            if (cull != m_Culled)
            {
                m_Culled = cull;
                m_OnCullStateChanged.Invoke(cull);
            }
        }

        /// <summary>
        /// This is empty here, while Unity's version turns rect clipping on or off on the
        /// CanvasRenderer.
        /// </summary>
        public virtual void SetClipRect(Rect clipRect, bool validRect)
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_ShouldRecalculateStencil = true;
            SetMaterialDirty();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_ShouldRecalculateStencil = true;
            SetMaterialDirty();
            StencilMaterial.Remove(m_MaskMaterial);
            m_MaskMaterial = null;
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            // Unlike Unity's version, this does not set the material dirty, so the new stencil
            // depth waits for the next material rebuild.
            m_ShouldRecalculateStencil = true;
        }

        protected override void OnCanvasHierarchyChanged()
        {
            base.OnCanvasHierarchyChanged();
            m_ShouldRecalculateStencil = true;
        }

        public virtual void RecalculateClipping()
        {
        }

        public virtual void RecalculateMasking()
        {
            StencilMaterial.Remove(m_MaskMaterial);
            m_MaskMaterial = null;
            m_ShouldRecalculateStencil = true;
            SetMaterialDirty();
        }
    }
}
