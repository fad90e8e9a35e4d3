// Stand-in for Unity's UI package (com.unity.ugui): Mask, MaskUtilities and StencilMaterial; stencil materials are counted, not drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, IMaterialModifier
    {
        [SerializeField]
        private bool m_ShowMaskGraphic = true;

        private Graphic m_Graphic;
        private Material m_MaskMaterial;
        private Material m_UnmaskMaterial;

        protected Mask()
        {
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set
            {
                if (m_ShowMaskGraphic == value)
                {
                    return;
                }
                m_ShowMaskGraphic = value;
                if (graphic != null)
                {
                    graphic.SetMaterialDirty();
                }
            }
        }

        public Graphic graphic
        {
            get { return m_Graphic != null ? m_Graphic : (m_Graphic = GetComponent<Graphic>()); }
        }

        public virtual bool MaskEnabled()
        {
            return IsActive() && graphic != null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null)
            {
                graphic.SetMaterialDirty();
            }
            MaskUtilities.NotifyStencilStateChanged(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (graphic != null)
            {
                graphic.SetMaterialDirty();
            }
            StencilMaterial.Remove(m_MaskMaterial);
            m_MaskMaterial = null;
            StencilMaterial.Remove(m_UnmaskMaterial);
            m_UnmaskMaterial = null;
            MaskUtilities.NotifyStencilStateChanged(this);
        }

        /// <summary>
        /// Unity's Mask returns true while disabled and otherwise tests the point against its
        /// RectTransform. This stub returns whether the mask is active and enabled, and ignores the
        /// point and the camera.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return isActiveAndEnabled;
        }

        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            if (!MaskEnabled())
            {
                return baseMaterial;
            }
            Transform rootSortCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
            int stencilDepth = MaskUtilities.GetStencilDepth(transform, rootSortCanvas);
            if (stencilDepth >= 8)
            {
                Debug.LogWarning("Attempting to use a stencil mask with depth > 8");
                return baseMaterial;
            }
            int desiredStencilBit = 1 << stencilDepth;
            // Only the masking material is built here. Unity's Mask also makes an unmask material
            // and gives it to the CanvasRenderer as its pop material, so m_UnmaskMaterial stays
            // null in this stub.
            Material maskMaterial = StencilMaterial.Add(baseMaterial, desiredStencilBit | (desiredStencilBit - 1), StencilOp.Replace, stencilDepth == 0 ? CompareFunction.Always : CompareFunction.Equal, m_ShowMaskGraphic ? ColorWriteMask.All : (ColorWriteMask)0, desiredStencilBit - 1, desiredStencilBit | (desiredStencilBit - 1));
            StencilMaterial.Remove(m_MaskMaterial);
            m_MaskMaterial = maskMaterial;
            return m_MaskMaterial;
        }
    }

    public class MaskUtilities
    {
        // Tells every maskable graphic under the mask to work out its stencil again.
        public static void NotifyStencilStateChanged(Component mask)
        {
            if (mask == null || mask.gameObject == null)
            {
                return;
            }
            List<Component> components = new List<Component>();
            mask.GetComponentsInChildren(components);
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] == null || components[i].gameObject == mask.gameObject)
                {
                    continue;
                }
                IMaskable toNotify = components[i] as IMaskable;
                if (toNotify != null)
                {
                    toNotify.RecalculateMasking();
                }
            }
        }

        // The topmost Canvas above the transform, stopping at one that overrides sorting.
        public static Transform FindRootSortOverrideCanvas(Transform start)
        {
            Canvas[] canvasList = start.GetComponentsInParent<Canvas>(false);
            Canvas canvas = null;
            for (int i = 0; i < canvasList.Length; ++i)
            {
                canvas = canvasList[i];
                if (canvas.overrideSorting)
                {
                    break;
                }
            }
            return canvas != null ? canvas.transform : null;
        }

        // Counts the active Masks from the transform's parent up to stopAfter.
        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            int depth = 0;
            if (transform == stopAfter)
            {
                return depth;
            }
            Transform t = transform.parent;
            List<Mask> components = new List<Mask>();
            while (t != null)
            {
                t.GetComponents(components);
                for (int i = 0; i < components.Count; ++i)
                {
                    if (components[i] != null && components[i].MaskEnabled() && components[i].graphic.IsActive())
                    {
                        ++depth;
                        break;
                    }
                }
                if (t == stopAfter)
                {
                    break;
                }
                t = t.parent;
            }
            return depth;
        }

        public static bool IsDescendantOrSelf(Transform father, Transform child)
        {
            if (father == null || child == null)
            {
                return false;
            }
            return child.IsChildOf(father);
        }
    }

    // Hands out one stencil material per (base material, stencil settings) and counts who uses it.
    public static class StencilMaterial
    {
        private class MatEntry
        {
            public Material baseMat;
            public Material customMat;
            public int count;
            public int stencilId;
            public StencilOp operation;
            public CompareFunction compareFunction;
            public int readMask;
            public int writeMask;
            public ColorWriteMask colorMask;
        }

        private static readonly List<MatEntry> m_List = new List<MatEntry>();

        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask)
        {
            return Add(baseMat, stencilID, operation, compareFunction, colorWriteMask, 255, 255);
        }

        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            if ((stencilID <= 0 && colorWriteMask == ColorWriteMask.All) || baseMat == null)
            {
                return baseMat;
            }
            for (int i = 0; i < m_List.Count; ++i)
            {
                MatEntry ent = m_List[i];
                if (ent.baseMat == baseMat && ent.stencilId == stencilID && ent.operation == operation && ent.compareFunction == compareFunction
                    && ent.readMask == readMask && ent.writeMask == writeMask && ent.colorMask == colorWriteMask)
                {
                    ++ent.count;
                    return ent.customMat;
                }
            }
            MatEntry newEnt = new MatEntry();
            newEnt.count = 1;
            newEnt.baseMat = baseMat;
            // The copy only gets a name. Unity's StencilMaterial also writes the stencil id,
            // operation, comparison, read and write masks and color mask into the copy's shader
            // properties. It also returns the base material with a warning when that material's
            // shader lacks those properties.
            newEnt.customMat = new Material(baseMat);
            newEnt.customMat.name = "Stencil Id:" + stencilID + ", Op:" + operation + ", Comp:" + compareFunction + ", WriteMask:" + writeMask + ", ReadMask:" + readMask + ", ColorMask:" + colorWriteMask + " (" + baseMat.name + ")";
            newEnt.stencilId = stencilID;
            newEnt.operation = operation;
            newEnt.compareFunction = compareFunction;
            newEnt.readMask = readMask;
            newEnt.writeMask = writeMask;
            newEnt.colorMask = colorWriteMask;
            m_List.Add(newEnt);
            return newEnt.customMat;
        }

        public static void Remove(Material customMat)
        {
            if (customMat == null)
            {
                return;
            }
            for (int i = 0; i < m_List.Count; ++i)
            {
                MatEntry ent = m_List[i];
                if (ent.customMat != customMat)
                {
                    continue;
                }
                if (--ent.count == 0)
                {
                    Object.DestroyImmediate(ent.customMat);
                    ent.baseMat = null;
                    m_List.RemoveAt(i);
                }
                return;
            }
        }

        public static void ClearAll()
        {
            for (int i = 0; i < m_List.Count; ++i)
            {
                Object.DestroyImmediate(m_List[i].customMat);
                m_List[i].baseMat = null;
            }
            m_List.Clear();
        }
    }
}
