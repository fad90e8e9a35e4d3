/*
 * Test component that shows update errors from UpdateFeature.Instance in a text field and can show
 * a progress name and value. Start subscribes OnError to UpdateFeature's onError, and
 * OnApplicationQuit removes it again.
 */
using Summoner;
using UnityEngine;
using UnityEngine.UI;

namespace Summoner
{
    public class UpdateTest : MonoBehaviour
    {
        public Slider Sdr_Progress;

        public Slider Sdr_Total;
        public Text Txt_Content;

        private void Start()
        {
            Debug.Log(Application.persistentDataPath);
            Debug.Log(Application.streamingAssetsPath);
            Debug.Log(Application.temporaryCachePath);
            // This subscription is paired with the removal in OnApplicationQuit.
            UpdateFeature.Instance.onError += OnError;
        }

        private void Update()
        {
            if (Sdr_Total != null)
            {
            }
        }

        /// <summary>
        /// Each UI target is null-checked on its own, so either can be left unassigned in the
        /// inspector.
        /// </summary>
        private void OnProgress(string name, float progress)
        {
            if (Sdr_Progress != null)
            {
                Sdr_Progress.value = progress;
            }
            if (Txt_Content != null)
            {
                Txt_Content.text = name;
            }
        }

        private void OnError(string name)
        {
            if (Txt_Content != null)
            {
                Txt_Content.text = name;
            }
        }

        public void Resume()
        {
        }

        private void OnUpdateCompleted()
        {
            UDebug.Log("Update completed~");
        }

        void OnApplicationQuit()
        {
            // Unsubscribing lets the UpdateFeature singleton drop its reference to this component
            // when the application quits.
            UpdateFeature.Instance.onError -= OnError;
        }
    }
}
