/*
 * A Text component that raises LayoutDirty whenever its layout is invalidated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SRF.UI
{
    using SRF;

    [AddComponentMenu("SRF/UI/SRText")]
    public class SRText : Text
    {
        /// <summary>
        /// layout 布局失效时调用
        /// </summary>
        public event Action<SRText> LayoutDirty;


        public override void SetLayoutDirty()
        {
            // The base call runs first, so handlers see the layout already marked dirty; the null
            // check covers the case with no subscribers.
            base.SetLayoutDirty();

            if (this.LayoutDirty != null)
            {
                this.LayoutDirty(this);
            }
        }
    }
}
