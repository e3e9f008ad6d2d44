/*
 * Shows a 0–1 value as one of several sprites. The setter picks the sprite at or below the value.
 * When the value sits at least halfway to the next sprite, Update alternates between the two every
 * flickerTime seconds, starting with the upper one.
 */
using UnityEngine;

[ExecuteAlways]
public class BlipMeter : HUDElement
{
    [SerializeField]
    private UnityEngine.Sprite[] meterStates;

    [SerializeField]
    private float val;
    private bool flicker;
    private float flickerTimer;

    [SerializeField]
    private float flickerTime = 0.02f;

    private bool prevWasNext;
    private float value;

    public float Value {
        get { return value; }
        set {
            this.value = Mathf.Clamp01(value);
            float t = this.value * (meterStates.Length - 1);
            // With five sprites, a value of 0.4 gives t = 1.6, so sprite 1 shows and flickers with
            // sprite 2. A value of 0.3 gives t = 1.2, which shows sprite 1 without flickering.
            flicker = t >= Mathf.Floor(t) + 0.5f;//so 1.5 -> 2, 2.5 -> 3, 2.4 -> 2.0
            SetSprite(meterStates[Mathf.Clamp(Mathf.FloorToInt(t), 0, meterStates.Length)]);
            prevWasNext = false;
            flickerTimer = 0f;
        } 
    }
    private void OnValidate()
    {
        Value = val;
        // Writing the clamped value back keeps the Inspector field between 0 and 1.
        val = Value;
    }

    // Update is called once per frame
    void Update()
    {
        if (!flicker) return;
        flickerTimer += Time.deltaTime;
        if(flickerTimer > flickerTime)
        {
            flickerTimer = 0f;
            //flicker the sprite
            float t = value * (meterStates.Length - 1);
            //1.5 - prev: 1, next: 2
            //2.5 - prev: 2, next: 3
            SetSprite(prevWasNext ? meterStates[Mathf.FloorToInt(t)] : meterStates[Mathf.FloorToInt(t) + 1]);
            prevWasNext = !prevWasNext;
        }

    }
}
