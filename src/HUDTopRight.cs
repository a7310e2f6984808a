using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD topright
/// </summary>
public class HUDTopRight : MonoBehaviour
{
    /// <summary>
    /// The HU d_ top right_ soft cash.
    /// </summary>
    public Text HUD_TopRight_SoftCash;
    /// <summary>
    /// The HU d_ top right_ hard cash.
    /// </summary>
    public Text HUD_TopRight_HardCash;
    /// <summary>
    /// The HU d_ top right_ energy.
    /// </summary>
    public Text HUD_TopRight_Energy;
    /// <summary>
    /// The HU d_ top right_ energy timer.
    /// </summary>
    public Text HUD_TopRight_EnergyTimer;
    /// <summary>
    /// The HU d_ top left_ crown.
    /// </summary>
    public Text HUD_TopLeft_Crown;

    /// <summary>
    /// The soft cash image.
    /// </summary>
    public Image softCashImage;
    /// <summary>
    /// The hard cash image.
    /// </summary>
    public Image hardCashImage;
    /// <summary>
    /// The energy image.
    /// </summary>
    public Image energyImage;
    /// <summary>
    /// The crown image.
    /// </summary>
    public Image crownImage;

    /// <summary>
    /// The images and types.
    /// </summary>
    public List<RewardTypeAndImage> imagesAndTypes;

    /// <summary>
    /// The fade out curve.
    /// </summary>
    public AnimationCurve fadeOutCurve;

    /// <summary>
    /// Delay to animate data to UI
    /// </summary>
    public float delayAnimateResourceCollectAnimation = 0f;

    /// <summary>
    /// The distance to move in.
    /// </summary>
    public float distanceToMoveIn;
    
    /// <summary>
    /// The duration of value animation.
    /// </summary>
    public float valueAnimationDuration = 1f;
    /// <summary>
    /// The duration of resource collect animation.
    /// </summary>
    public float resourceCollectAnimationDuration;

    /// <summary>
    /// The soft cash.
    /// </summary>
    private int softCash;
    /// <summary>
    /// The current soft cash.
    /// </summary>
    private int currentSoftCash;
    /// <summary>
    /// The hard cash.
    /// </summary>
    private int hardCash;
    /// <summary>
    /// The current hard cash.
    /// </summary>
    private int currentHardCash;
    /// <summary>
    /// The energy.
    /// </summary>
    private int energy;
    /// <summary>
    /// The current energy.
    /// </summary>
    private int currentEnergy;
    /// <summary>
    /// The energy max.
    /// </summary>
    private int energyMax;
    /// <summary>
    ///  The crown.
    /// </summary>
    private int crown;
    /// <summary>
    ///  The current crown.
    /// </summary>
    private int currentCrown;


    /// <summary>
    /// The soft tweener.
    /// </summary>
    private DG.Tweening.Tweener softTweener;
    /// <summary>
    /// The hard tweener.
    /// </summary>
    private DG.Tweening.Tweener hardTweener;
    /// <summary>
    /// The energy tweener.
    /// </summary>
    private DG.Tweening.Tweener energyTweener;

    /// <summary>
    /// The crown tweener.
    /// </summary>
    private DG.Tweening.Tweener crownTweener;

    /// <summary>
    /// Gets the image.
    /// </summary>
    /// <returns>The image.</returns>
    /// <param name="rewardType">Reward type.</param>
    public Image GetImage(RewardType rewardType)
    {
        RewardTypeAndImage RewardTypeAndImage = imagesAndTypes.SingleOrDefault(x => x.rewardType == rewardType);
        if (RewardTypeAndImage != null)
        {
            return RewardTypeAndImage.imageAssociated;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Animates the icon.
    /// </summary>
    /// <param name="image">Image.</param>
    /// <param name="directionAnimation">Direction animation.</param>
    /// <param name="sign">If set to <c>true</c> sign.</param>
    private void AnimateIcon(Image image, Vector3 directionAnimation, bool sign)
    {
        this.DelayedAction(() =>
        {
            var direction = new Vector3(0, 0, 0);

            // If true, the animation is called as the resource is lost
            if (!sign)
            {
                // Compute the direction
                direction = (directionAnimation - image.transform.position).normalized;
            }
            // The animation is called when the player gains a resource
            else
            {
                // Compute the direction
                direction = (image.transform.position - directionAnimation).normalized;
            }

            // Instantiate the textAnim in the Canvas (for the animation) - It is a new sprite
            var textAnim = Instantiate(image);

            // Set his parent
            textAnim.transform.SetParent(image.transform.parent);

            // Set the position in the textAnim at the initial position
            textAnim.transform.position = image.transform.position;

            // Check the sign
            if (!sign)
            {
                // Do nothing
            }
            else
            {
                // Move the textAnim at the position of the player
                textAnim.transform.localPosition -= direction * distanceToMoveIn;
            }

            // Copy the scale of the original icon
            textAnim.transform.localScale = image.transform.localScale;

            // Destroy textAnim
            Destroy(textAnim.gameObject, resourceCollectAnimationDuration);

            // Move the textAnim in the side of the player
            textAnim.transform.DOLocalMove(textAnim.transform.localPosition + (direction * distanceToMoveIn), resourceCollectAnimationDuration);

            // Change his opacity
            textAnim.DOFade(0, resourceCollectAnimationDuration).SetEase(fadeOutCurve);


            var onEnableAnim = image.GetComponent<OnEnableTweenScale>();
            if (onEnableAnim != null)
            {
                onEnableAnim.enabled = true;
            }
        }, delayAnimateResourceCollectAnimation);
    }

    /// <summary>
    /// Updates the soft cash.
    /// </summary>
    /// <param name="animateIcon">If set to <c>true</c> animate icon.</param>
    /// <param name="directionAnimation">Direction animation.</param>
    public void UpdateSoftCash(bool animateIcon, Vector3 directionAnimation, bool sign = true)
    {
        if (softTweener != null)
        {
            softTweener.Kill();
        }
        softTweener = DOTween.To(() => currentSoftCash, x => currentSoftCash = x, softCash, valueAnimationDuration).OnUpdate(()=> 
        {
            HUD_TopRight_SoftCash.text = currentSoftCash.ToString();
        }).SetDelay(delayAnimateResourceCollectAnimation);
        if (animateIcon)
        {
            AnimateIcon(softCashImage, directionAnimation, sign);
        }
    }

    /// <summary>
    /// Updates the hard cash.
    /// </summary>
    /// <param name="animateIcon">If set to <c>true</c> animate icon.</param>
    /// <param name="directionAnimation">Direction animation.</param>
    /// <param name="sign"></param>
    public void UpdateHardCash(bool animateIcon, Vector3 directionAnimation, bool sign = true)
    {
        if (hardTweener != null)
        {
            hardTweener.Kill();
        }
        hardTweener = DOTween.To(() => currentHardCash, x => currentHardCash = x, hardCash, valueAnimationDuration).OnUpdate(() =>
        {
            HUD_TopRight_HardCash.text = currentHardCash.ToString();
        }).SetDelay(delayAnimateResourceCollectAnimation);
        if (animateIcon)
        {
            AnimateIcon(hardCashImage, directionAnimation, sign);
        }
    }

    /// <summary>
    /// Updates the energy.
    /// </summary>
    /// <param name="animateIcon">If set to <c>true</c> animate icon.</param>
    /// <param name="directionAnimation">Direction animation.</param>
    /// <param name="sign"></param>
    public void UpdateEnergy(bool animateIcon, Vector3 directionAnimation, bool sign = true)
    {
        if (energyTweener != null)
        {
            energyTweener.Kill();
        }
        energyTweener = DOTween.To(() => currentEnergy, x => currentEnergy = x, energy, valueAnimationDuration).OnUpdate(() =>
        {
            HUD_TopRight_Energy.text = currentEnergy.ToString() + "/" + energyMax.ToString();
        }).SetDelay(delayAnimateResourceCollectAnimation);
        if (animateIcon)
        {
            AnimateIcon(energyImage, directionAnimation, sign);
        }
    }

    /// <summary>
    /// Updates the energy timer.
    /// </summary>
    /// <param name="display">If set to <c>true</c> display.</param>
    /// <param name="minutes">Minutes.</param>
    /// <param name="seconds">Seconds.</param>
    public void UpdateEnergyTimer(bool display, int minutes, int seconds)
    {
        if (display)
        {
            if (minutes > 0)
            {
                HUD_TopRight_EnergyTimer.text = Blaze.Localization.Get("PlayerHud_EnergyRefill") + " " + minutes.ToString() + "m" + seconds.ToString() + "s";
            }
            else
            {
                HUD_TopRight_EnergyTimer.text = Blaze.Localization.Get("PlayerHud_EnergyRefill") + " " + seconds.ToString() + "s";
            }
        }
        else
        {
            HUD_TopRight_EnergyTimer.text = string.Empty;
        }
    }

    /// <summary>
    /// Updates the crown.
    /// </summary>
    /// <param name="animateIcon">If set to <c>true</c> animate icon.</param>
    /// <param name="directionAnimation">Direction animation.</param>
    /// <param name="sign"></param>
    public void UpdateCrown(bool animateIcon,Vector3 directionAnimation, bool sign = true)
    {
        if (crownTweener != null)
        {
            crownTweener.Kill();
        }
        crownTweener = DOTween.To(() => currentCrown, x => currentCrown = x, crown, valueAnimationDuration).OnUpdate(() =>
        {
            HUD_TopLeft_Crown.text = currentCrown.ToString();
        }).SetDelay(delayAnimateResourceCollectAnimation);
        if (animateIcon)
        {
            AnimateIcon(crownImage, directionAnimation, sign);
        }
    }

    /// <summary>
    /// Updates the infos.
    /// </summary>
    /// <param name="softCash">Soft cash.</param>
    /// <param name="hardCash">Hard cash.</param>
    /// <param name="energy">Energy.</param>
    /// <param name="energyMax">Energy max.</param>
    /// <param name="crown"> crown</param>
    /// <param name="animateInstantly">If set to <c>true</c> animate instantly.</param>
    public void UpdateInfos(int softCash, int hardCash, int energy, int energyMax, int crown, bool animateInstantly = true)
    {
        this.softCash = softCash;
        this.hardCash = hardCash;
        this.energy = energy;
        this.energyMax = energyMax;
        this.crown = crown;

        if (animateInstantly)
        {
            UpdateSoftCash(false, Vector3.zero);
            UpdateHardCash(false, Vector3.zero);
            UpdateEnergy(false, Vector3.zero);
            UpdateCrown(false, Vector3.zero);
        }
    }

    /// <summary>
    /// Updates the infos init.
    /// </summary>
    public void UpdateInfosInit(int softCash, int hardCash, int energy, int energyMax, int crown)
    {
        this.currentSoftCash = this.softCash = softCash;
        this.currentHardCash = this.hardCash = hardCash;
        this.currentEnergy = this.energy = energy;
        this.energyMax = energyMax;
        this.currentCrown = this.crown = crown;

        HUD_TopRight_SoftCash.text = currentSoftCash.ToString();
        HUD_TopRight_HardCash.text = currentHardCash.ToString();
        HUD_TopRight_Energy.text = currentEnergy.ToString() + "/" + energyMax.ToString();
        HUD_TopLeft_Crown.text = currentCrown.ToString();
    }
}
