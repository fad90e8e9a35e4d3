using UnityEngine.UI;

/// <summary>
/// Invisible raycast target: takes clicks on its rectangle and draws nothing, so a button area
/// needs no transparent image. raycastTarget switches it on and off.
/// </summary>
public class EmptyRaycast : MaskableGraphic
{
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
