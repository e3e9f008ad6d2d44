/*
 * Animates the gun reticle from the jet's state. The lock status picks a target bracket flip and
 * spread, and LateUpdate eases the current values toward them. LateUpdate then lays out the
 * brackets and the overheat and enemy health meters beside them. It also fills both meters and
 * flashes the overheat icon past a threshold. The reticle sits on the target point while locking
 * or locked, and otherwise on the aim point.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class MainReticle : Reticle
{
    [SerializeField] Transform bracketsParent;
    /// <summary>
    /// This also holds the live flip value, which is eased each frame at runtime, so the inspector
    /// value is only the starting point.
    /// </summary>
    [SerializeField] [Range(0, 1)] float bracketsFlip;
    [SerializeField] [Range(0, 1)] float bracketsDistance;
    [SerializeField] float maxBracketDist;

    [Space]
    [SerializeField] BlipMeter overheatMeter;
    [SerializeField] float maxOverheatMeterDist;
    [SerializeField] float overheatMeterOffset;
    [SerializeField] FlashingGraphic overheatWarningIcon;
    [SerializeField] float overheatWarningThreshold;


    [Space]
    [SerializeField] BlipMeter enemyHealthMeter;
    [SerializeField] float maxEnemyHealthMeterDist;
    [SerializeField] float enemyHealthMeterOffset;

    [Space]
    [SerializeField] float noTargetBracketsFlip;
    [SerializeField] float noTargetBracketsDist;
    [SerializeField] float lockingOnBracketsFlip;
    [SerializeField] float lockingOnBracketsDist;
    [SerializeField] float lockedBracketsFlip;
    [SerializeField] float lockedBracketsDist;
    [SerializeField] float missileBracketsFlip;
    [SerializeField] float missileBracketsDist;

    float targetBracketsFlip;
    float targetBracketsDistance;


    [Space]
    [SerializeField] Image reticleDot;
    RectTransform dotTransform;
    RectTransform overheatMeterTransform;
    RectTransform enemyHealthMeterTransform;

    GunLockStatus prevMode;

    private void OnValidate()
    {
        // OnValidate runs on inspector edits, so the layout can be previewed in the editor;
        // without brackets assigned there is nothing to lay out.
        if (bracketsParent == null) { return; }

        UpdateBrackets();
    }

    protected override void Start()
    {
        base.Start();
        dotTransform = reticleDot.GetComponent<RectTransform>();
        overheatMeterTransform = overheatMeter.GetComponent<RectTransform>();
        enemyHealthMeterTransform = enemyHealthMeter.GetComponent<RectTransform>();

        SetLockStatus(ParentHUD.Jet.MainGunStatus);
        prevMode = ParentHUD.Jet.MainGunStatus;
    }

    private void UpdateBrackets()
    {
        MainReticleBracket[] brackets = bracketsParent.GetComponentsInChildren<MainReticleBracket>();

        //set position for each bracket
        foreach (var b in brackets)
        {
            b.SetDist(maxBracketDist, bracketsDistance);
            b.SetFlipLevel(bracketsFlip);

            //move overheat
            if (overheatMeter != null)
            {
                // Fetched lazily because editor-time calls can come before Start has cached it.
                if (overheatMeterTransform == null) { overheatMeterTransform = overheatMeter.GetComponent<RectTransform>(); }
                // The overheat meter sits left of center by spread times max plus offset: spread
                // 0.5, max 40 and offset -10 give x = -30.
                overheatMeterTransform.anchoredPosition = new Vector2(-bracketsDistance * maxOverheatMeterDist + overheatMeterOffset, 0);

                //move enemy health
                if (enemyHealthMeter != null)
                {
                    // This mirrors the overheat placement to the right. It is nested, so it only
                    // moves when an overheat meter is assigned.
                    if (enemyHealthMeterTransform == null) { enemyHealthMeterTransform = enemyHealthMeter.GetComponent<RectTransform>(); }
                    enemyHealthMeterTransform.anchoredPosition = new Vector2(bracketsDistance * maxEnemyHealthMeterDist + enemyHealthMeterOffset, 0);
                }
            }
        }
    }

    private void LateUpdate()
    {
        if (prevMode != ParentHUD.Jet.MainGunStatus)
        {
            SetLockStatus(ParentHUD.Jet.MainGunStatus);
            prevMode = ParentHUD.Jet.MainGunStatus;
        }

        //lerp values
        bracketsFlip = Mathf.Lerp(bracketsFlip, targetBracketsFlip, Time.deltaTime * 10);
        // Exponential easing: each frame covers a deltaTime*10 share of the remaining gap, about
        // 17% at 60 fps.
        bracketsDistance = Mathf.Lerp(bracketsDistance, targetBracketsDistance, Time.deltaTime * 10);
        //update brackets
        UpdateBrackets();

        //overheat update
        overheatMeter.Value = ParentHUD.Jet.OverheatProgress;
        // FlashingGraphic's Play and Stop return early when already in that state, so calling one
        // every frame does not restart the flash.
        if (ParentHUD.Jet.OverheatProgress > overheatWarningThreshold)
        {
            overheatWarningIcon.Play();
        }
        else
        {
            overheatWarningIcon.Stop();
        }
        //enemy hp
        enemyHealthMeter.Value = ParentHUD.Jet.TargetHealthNormalized;

        //adjust reticle position
        Vector2 trueCenter = GetCanvasPosition(ParentHUD.Jet.TargetInfo.point);
        Vector2 aimCenter = GetCanvasPosition(ParentHUD.Jet.AimPoint);

        if (ParentHUD.Jet.MainGunStatus == GunLockStatus.Locking || ParentHUD.Jet.MainGunStatus == GunLockStatus.LockedOn)
        {
            // Locking or locked snaps the reticle frame to the target, while the dot below always
            // stays on the aim point, so the two separate.
            rectTransform.localPosition = trueCenter;
        }
        else
        {
            rectTransform.localPosition = aimCenter;
        }

        //make it so the dot is on its own
        dotTransform.localPosition = aimCenter;
    }

    public void SetLockStatus(GunLockStatus status)
    {
        // A status not listed here keeps the previous targets.
        switch (status)
        {
            case GunLockStatus.NoTarget:
                targetBracketsDistance = noTargetBracketsDist;
                targetBracketsFlip = noTargetBracketsFlip;
                break;
            case GunLockStatus.Locking:
                targetBracketsDistance = lockingOnBracketsDist;
                targetBracketsFlip = lockingOnBracketsFlip;
                break;
            case GunLockStatus.LockedOn:
                targetBracketsDistance = lockedBracketsDist;
                targetBracketsFlip = lockedBracketsFlip;
                break;
            case GunLockStatus.MissileTargeting:
                targetBracketsDistance = missileBracketsDist;
                targetBracketsFlip = missileBracketsFlip;
                break;
        }
    }
}
