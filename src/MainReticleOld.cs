/*
 * Shows the gun reticle by swapping its sprite and color per lock status and filling lock-on,
 * overheat and enemy health sliders. It prints the target distance, plus the angle while locking
 * or locked. Update polls the jet's gun status, calls SetLockStatus only when it changes, and
 * places the reticle on the target point or the aim point each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class MainReticleOld : Reticle
{
    [SerializeField] Sprite noTargetSprite;
    [SerializeField] Color noTargetColor;

    [SerializeField] Sprite targetSprite;
    [SerializeField] Color targetColor;

    [SerializeField] Sprite lockedSprite;
    [SerializeField] Color lockedColor;

    [SerializeField] Sprite missileTargetingSprite;
    [SerializeField] Color missileTargetingColor;


    [Space]
    [SerializeField] Image reticleDot;
    [SerializeField] Slider lockOnSlider;
    [SerializeField] Slider overheatSlider;
    [SerializeField] Slider enemyHealthSlider;
    RectTransform dotTransform;

    TMP_Text statusText;

    GunLockStatus prevMode;

    protected override void Start()
    {
        base.Start();
        dotTransform = reticleDot.GetComponent<RectTransform>();
        statusText = GetComponentInChildren<TMP_Text>();

        SetLockStatus(ParentHUD.Jet.MainGunStatus);
        prevMode = ParentHUD.Jet.MainGunStatus;
    }

    private void Update()
    {
        // Comparing against the stored status limits sprite and color writes to the frames where
        // the status changes.
        if (prevMode != ParentHUD.Jet.MainGunStatus)
        {
            SetLockStatus(ParentHUD.Jet.MainGunStatus);
            prevMode = ParentHUD.Jet.MainGunStatus;
        }

        //lock on update
        lockOnSlider.value = ParentHUD.Jet.LockOnProgress;

        //overheat update
        overheatSlider.value = ParentHUD.Jet.OverheatProgress;

        //enemy hp
        enemyHealthSlider.value = ParentHUD.Jet.TargetHealthNormalized;

        //adjust reticle position
        Vector2 trueCenter = GetCanvasPosition(ParentHUD.Jet.TargetInfo.point);
        Vector2 aimCenter = GetCanvasPosition(ParentHUD.Jet.AimPoint);


        //target info
        if (ParentHUD.Jet.TargetInfo.distance < 0)
        {
            // A negative distance is treated as no target and shows a placeholder.
            statusText.text = "--m";
        }
        else
        {
            // The int cast truncates, so 123.9 shows as 123m.
            statusText.text = ((int)ParentHUD.Jet.TargetInfo.distance) + "m";
        }

        if (ParentHUD.Jet.MainGunStatus == GunLockStatus.Locking || ParentHUD.Jet.MainGunStatus == GunLockStatus.LockedOn)
        {
            if (ParentHUD.Jet.TargetInfo.angle < 0)
            {
                statusText.text += "\n--º";
            }
            else
            {
                // The angle line is appended under the distance and truncated the same way; a
                // negative angle shows the placeholder.
                statusText.text += "\n" + ((int)ParentHUD.Jet.TargetInfo.angle) + "º";
            }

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
        switch (status)
        {
            case GunLockStatus.NoTarget:
                SetGraphics(noTargetSprite, noTargetColor);
                break;
            case GunLockStatus.Locking:
                SetGraphics(targetSprite, targetColor);
                break;
            case GunLockStatus.LockedOn:
                SetGraphics(lockedSprite, lockedColor);
                break;
            case GunLockStatus.MissileTargeting:
                SetGraphics(missileTargetingSprite, missileTargetingColor);
                break;
        }
    }


    private void SetGraphics(Sprite sprite, Color color)
    {
        // SetSprite changes only this element's own main image and does nothing without one;
        // SetColor recolors its graphics and child elements.
        SetSprite(sprite);
        SetColor(color);
        // The dot is also colored directly, so it matches the status even if it is not among this
        // element's graphics.
        reticleDot.color = color;
    }
}
