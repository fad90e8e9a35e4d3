/*
 * Mirrors a UI Toggle's value onto two objects, showing onState when checked and offState
 * otherwise.
 */
using UnityEngine;
using DG.Tweening;


public class ToggleExtend : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Toggle toggle = null;
    [SerializeField]
    private GameObject onState = null;
    [SerializeField]
    private GameObject offState = null;

    // Use this for initialization
    private void Awake()
    {
        // The display is set directly because resetting isOn happens before the listener exists.
        SetState(false);
        toggle.isOn = false;
        toggle.onValueChanged.AddListener(OnValueChanged);
    }
    
    /// <summary>
    /// Exactly one of the two objects is active at a time.
    /// </summary>
    private void SetState(bool value)
    {
        onState.SetActive(value);
        offState.SetActive(!value);
    }

    private void OnValueChanged(bool value)
    {
        SetState(value);
    }
}
