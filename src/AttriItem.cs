/*
 * Holds two UI Text references, attriName and attriValue, together.
 */
using UnityEngine;
using UnityEngine.UI;

public struct AttriItem
{
    public Text attriName;
    public Text attriValue;
}
