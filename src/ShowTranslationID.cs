/*
 * Stores a translation id as text in a serialized field.
 */
using UnityEngine;

public class ShowTranslationID : MonoBehaviour
{
    [SerializeField]
    private string ID = string.Empty;

    public void SetTranslationID(int id)
    {
        this.ID = id.ToString();
    }
}
