/*
 * Drives the cockpit HUD each frame from the scene's JetControls: target and flight readouts,
 * smoothed shield, energy, missile and throttle gauges, a caution tape that fades in below a
 * shield threshold, a timed damage pulse and a timed warning. It also manages a pool of missile
 * lock reticles. Gauges ease toward the jet's values with frame-rate-scaled lerps, while the text
 * beside them shows the unsmoothed percentage. CreateMissileReticles must run before any add,
 * remove or clear call, since those walk the pool it allocates. DamageEffect and DisplayWarning
 * only reset timers that Update then advances.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class HUD : HUDElement
{
    [SerializeField] Reticle gunReticle;
    [SerializeField] BlipMeter energyMeter;
    [SerializeField] TMP_Text meterInfo;
    [SerializeField] BlipMeter missileUsageMeter;
    [SerializeField] TMP_Text missileUsageInfo;
    [SerializeField] BlipMeter throttleGauge;
    [SerializeField] TMP_Text throttleInfo;
    [SerializeField] BlipMeter shieldGauge;
    [SerializeField] TMP_Text shieldInfo;
    [SerializeField] TMP_Text warning;
    [SerializeField] HUDRadio radio;
    [SerializeField] ModeText modeText;
    [SerializeField] TMP_Text generalInfoText;
    [SerializeField] GameObject missileReticlePrefab;
    [SerializeField] RectTransform[] damageEffects;
    [SerializeField] AnimationCurve damageEffectWidth;
    [SerializeField] float damageEffectTime;
    [SerializeField] HUDElement cautionTape;
    [SerializeField] TMP_Text targetInfoText;
    [SerializeField] TMP_Text targetAngleText;
    [SerializeField] Animator targetInfoAnim;

    [Space]
    [SerializeField] float cautionThreshold = 0.25f;

    public JetControls Jet { get; private set; }

    float warningTimer = -2;

    float throttleGaugeLevel = 0.5f, shieldGaugeLevel = 1, energyGaugeLevel = 1;

    GameObject[] missileReticles;
    float damageEffectTimer;
    float missileGaugeLevel;
    Color cautionTapeColor;
    Color cautionTapeAlphaColor;

    protected override void Start()
    {
        // Starting past damageEffectTime keeps the damage pulse from playing at startup; it plays
        // only after DamageEffect zeroes the timer.
        damageEffectTimer = damageEffectTime + 1;

        base.Start();

        Jet = FindObjectOfType<JetControls>();

        // The opaque caution color is read from the tape's first child Image, and a zero-alpha
        // copy is the hidden state the tape fades toward.
        cautionTapeColor = cautionTape.transform.GetChild(0).GetComponent<Image>().color;
        cautionTapeAlphaColor = cautionTapeColor;
        cautionTapeAlphaColor.a = 0;
        cautionTape.SetColor(cautionTapeAlphaColor);
    }

    public void DamageEffect()
    {
        damageEffectTimer = 0;
    }

    public void SetModeText(string mode)
    {
        modeText.SetMode(mode);
    }

    private void Update()
    {
        targetInfoText.text =
            "Target:\n" +
            "-" + Mathf.Round(Jet.TargetInfo.distance) +
            "m ";
        targetAngleText.text =
            Mathf.Round(Jet.TargetInfo.angle) + "º";

        generalInfoText.text =
            "Vel: " + (Mathf.Round(Jet.Velocity.magnitude * 10) / 10) + "m/s" + "\n" +
            "Alt: " + (Mathf.Round(GameInfo.Instance.v3PlayerPos.y * 10) / 10) + "m";

        if (damageEffectTimer < damageEffectTime)
        {
            foreach (var t in damageEffects)
            {
                // Width follows the curve over normalized time 0 to 1, and the height is kept as
                // it is.
                t.sizeDelta = new Vector2(damageEffectWidth.Evaluate(damageEffectTimer / damageEffectTime), t.sizeDelta.y);
            }
            damageEffectTimer += Time.deltaTime;
        }

        if (Jet.ShieldHealthNormalized < cautionThreshold)
        {
            // Each frame closes a deltaTime*3 share of the remaining gap, about 5% per frame at 60
            // fps, so the tape eases in and out rather than snapping.
            cautionTape.SetColor(Color.Lerp(cautionTape.GetColor(), cautionTapeColor, Time.deltaTime * 3));
        }
        else
        {
            cautionTape.SetColor(Color.Lerp(cautionTape.GetColor(), cautionTapeAlphaColor, Time.deltaTime * 3));
        }


        shieldGaugeLevel = Mathf.Lerp(shieldGaugeLevel, Jet.ShieldHealthNormalized, Time.deltaTime * 8);
        // The gauge shows the smoothed level rounded to hundredths (0.734 becomes 0.73), while the
        // text uses the raw shield value.
        shieldGauge.Value = Mathf.Round(shieldGaugeLevel * 100) / 100;
        shieldInfo.text = "Shield" + Mathf.RoundToInt(Jet.ShieldHealthNormalized * 100) + "%";

        energyGaugeLevel = Mathf.Lerp(energyGaugeLevel, Jet.MeterLevel, Time.deltaTime * 8);
        energyMeter.Value = Mathf.Round(energyGaugeLevel * 100) / 100;
        meterInfo.text = "Energy" + Mathf.RoundToInt(Jet.MeterLevel * 100) + "%";

        // The missile gauge shows the energy the locked missiles would spend, capped at the energy
        // gauge's current value: 3 missiles at cost 0.2 with energy 0.5 displays 0.5.
        missileGaugeLevel = Mathf.Lerp(missileGaugeLevel, Mathf.Clamp(Jet.PotentialMissilesUsed * Jet.MissileCost, 0, energyMeter.Value), Time.deltaTime * 10);
        missileUsageMeter.Value = Mathf.Round(missileGaugeLevel * 100) / 100;

        if (Jet.MissileTargeting)
        {
            missileUsageInfo.text = Jet.PotentialMissilesUsed + " Missiles Locked";
        }
        else
        {
            missileUsageInfo.text = "";
        }


        throttleGaugeLevel = Mathf.Lerp(throttleGaugeLevel, Jet.Throttle, Time.deltaTime * 5);
        throttleGauge.Value = Mathf.Round(throttleGaugeLevel * 100) / 100;


        // From 2 the timer falls each frame. The first frame it is at or below 0 but still above
        // -1 hides the warning and parks the timer at -2, so the hide runs only once.
        if (warningTimer > 0)
        {
            warningTimer -= Time.deltaTime;
        }
        else if (warningTimer > -1)
        {
            warning.gameObject.SetActive(false);
            warningTimer = -2;
        }
    }

    public void CreateMissileReticles(int count)
    {
        missileReticles = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Reticles are parented to the HUD and start inactive; an inactive reticle counts as
            // free.
            missileReticles[i] = Instantiate(missileReticlePrefab, transform);
            missileReticles[i].SetActive(false);
        }
    }

    public void AddMissileTarget(Shootable target)
    {
        //find which reticle is unused
        int index = -1;
        for (int i = 0; i < missileReticles.Length; i++)
        {
            if (!missileReticles[i].activeInHierarchy)
            {
                index = i;
                break;
            }
        }
        // Every reticle is in use, meaning there are more targets than the count passed to
        // CreateMissileReticles.
        if (index == -1)
        {
            throw new IndexOutOfRangeException();
        }

        missileReticles[index].SetActive(true);
        missileReticles[index].GetComponent<MissileLockReticle>().SetTarget(target.transform);

    }

    public void RemoveMissileTarget(Shootable target)
    {
        foreach (var r in missileReticles)
        {
            // Every reticle aimed at this target's transform is hidden, so duplicates are all
            // freed.
            if (r.GetComponent<MissileLockReticle>().Target == target.transform)
            {
                r.SetActive(false);
            }
        }
    }
    public void ClearMissileTargets()
    {
        foreach (var r in missileReticles)
        {
            r.SetActive(false);
        }
    }

    public void DisplayWarning(string message)
    {
        warning.text = message;
        warning.gameObject.SetActive(true);
        // A new warning shown while one is already up replaces the text and restarts the full two
        // seconds.
        warningTimer = 2;
    }
}
