/*
 * Clears UI selection from this control shortly after it is selected, so it never keeps focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRF.UI
{
    using SRF;

    /// <summary>
    /// Attach to a control to ensure deselect.
    /// </summary>
    [AddComponentMenu("SRF/UI/Unselectable")]
    public sealed class Unselectable : SRMonoBehaviour, ISelectHandler
    {
        private bool _suspectedSelected;


        #region ISelectHandler implementation


        /// <summary>
        /// Only flags the selection; the actual clearing waits for Update.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            this._suspectedSelected = true;
        }


        #endregion


        private void Update()
        {
            if (!this._suspectedSelected)
            {
                return;
            }
            // Selection is cleared only if this object still holds it, so focus that has already
            // moved elsewhere is kept.
            if (EventSystem.current.currentSelectedGameObject == this.CachedGameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            this._suspectedSelected = false;
        }
    }
}
