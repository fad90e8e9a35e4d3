using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/GrayImage", 12)]
public class GrayImage : Image
{
    Material use_material;
    Material use_source;

    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        // Renders with this image's own copy of the material Unity would use, so ChangeGrayValue
        // changes the drawn image and not the shared base. A new copy is made only when that
        // material changes.
        Material source = base.GetModifiedMaterial(baseMaterial);
        if (use_source != source)
        {
            use_source = source;
            use_material = new Material(source);
        }
        return use_material;
    }

    public void ChangeGrayValue(float value)
    {
        // Before the first material rebuild there is nothing to set and the call does nothing.
        if (use_material != null)
        {
            use_material.SetFloat("_Gray", value);
        }
    }
}
