using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss HP bar. Init sets the maximum and fills the bar; SetValue moves the bar to the new HP at
/// once, while the trailing bar (if any) runs down to it over trailSeconds, and the hit amount is
/// written to the damage text. The bar is the first Slider below this object unless hpSlider or
/// hpImage is set.
/// </summary>
public class UIHpbar : MonoBehaviour
{
    public Slider hpSlider;
    /// <summary>
    /// Filled image used instead of a Slider.
    /// </summary>
    public Image hpImage;
    /// <summary>
    /// Filled image that trails behind the bar after a hit.
    /// </summary>
    public Image trailImage;
    public Text hpText;
    public Text damageText;
    public float trailSeconds = 0.5f;

    private float maxHp = 1f;
    private float rate = 1f;
    private float trailRate = 1f;
    private bool resolved;

    public void Init(float max)
    {
        Resolve();
        maxHp = Mathf.Max(1f, max);
        rate = 1f;
        trailRate = 1f;
        Apply(max);
        if (damageText != null)
        {
            damageText.text = string.Empty;
        }
    }

    public void SetValue(float current, float damage)
    {
        Resolve();
        rate = Mathf.Clamp01(current / maxHp);
        Apply(current);
        if (damageText != null)
        {
            damageText.text = damage > 0f ? "-" + Mathf.RoundToInt(damage) : string.Empty;
        }
    }

    private void Apply(float current)
    {
        if (hpSlider != null)
        {
            hpSlider.value = rate * (hpSlider.maxValue - hpSlider.minValue) + hpSlider.minValue;
        }
        if (hpImage != null)
        {
            hpImage.fillAmount = rate;
        }
        if (hpText != null)
        {
            hpText.text = Mathf.Max(0, Mathf.RoundToInt(current)) + "/" + Mathf.RoundToInt(maxHp);
        }
        if (trailImage != null && trailRate < rate)
        {
            trailRate = rate;
            trailImage.fillAmount = rate;
        }
    }

    private void Update()
    {
        if (trailImage == null || trailRate <= rate)
        {
            return;
        }
        float speed = trailSeconds > 0f ? Time.deltaTime / trailSeconds : 1f;
        trailRate = Mathf.Max(rate, trailRate - speed);
        trailImage.fillAmount = trailRate;
    }

    private void Resolve()
    {
        if (resolved)
        {
            return;
        }
        resolved = true;
        if (hpSlider == null && hpImage == null)
        {
            hpSlider = GetComponentInChildren<Slider>(true);
        }
    }
}
