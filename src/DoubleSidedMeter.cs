/*
 * Shows a 0–1 value by sliding two bars sideways. Each bar's anchored x becomes minus its width
 * times the unfilled part, and its y is kept. Either bar may be left unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DoubleSidedMeter : MonoBehaviour
{
    [SerializeField]
    protected RectTransform leftMeter;
    [SerializeField]
    protected RectTransform rightMeter;

    [SerializeField]
    [Range(0, 1)]
    private float value;

    public float Value{
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            UpdateGraphics();
        } }

    private void OnValidate()
    {
        UpdateGraphics();
    }

    protected virtual void UpdateGraphics()
    {
        if (leftMeter)
        {
            // With a width of 200 and a value of 0.25, the bar moves to x = -150; at a value of 1
            // it sits at 0.
            leftMeter.anchoredPosition = new Vector2(-leftMeter.rect.width * (1 - value), leftMeter.anchoredPosition.y);
        }
        if (rightMeter)
        {
            rightMeter.anchoredPosition = new Vector2(-rightMeter.rect.width * (1 - value), rightMeter.anchoredPosition.y);
        }
    }

}
