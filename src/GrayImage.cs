using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/GrayImage", 12)]
public class GrayImage : Image
{
    Material use_material;

    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        // Keeps the material Unity actually renders with, so ChangeGrayValue changes the drawn
        // image and not the shared base.
        use_material = base.GetModifiedMaterial(baseMaterial);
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
