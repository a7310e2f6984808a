/*
 * Plays the victory popup's reveal sequence. InitPopup, and optionally ShowCrowns, set the reward
 * values, and Animate then resets the texts and panels before starting a chain of delayed steps.
 * AnimateContent shows the content and starts DOTween counters for XP, soft cash, energy and
 * optionally crowns. Each counter is delayed so that it starts only after the time reserved for
 * the stars. AnimateStars plays a star sound and turns the stars on one after another. The looping
 * ambient clip on audio channel 0 starts when the crowns counter finishes, or when the energy
 * counter finishes if crowns are hidden.
 */
using System.Collections.Generic;
using Blaze;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VictoryWindowPopup : MonoBehaviour {
    public Text xpValueText;
    public Text softCashValueText;
    public Text crownsValueText;
    public Text energyValueText;

	public Image xpIcon;
	public Image softCashIcon;
	public Image crownIcon;
	public Image energyIcon;

	/// <summary>
	/// Gap between the stars: star 2 starts at one times this value after AnimateStars runs, and
	/// star 3 at two times.
	/// </summary>
	public float delayBetweenStarFillingAnimations;

    public ActivateComponents popinAnimation;
    public ActivateComponents contentPopinAnimation;
    public ActivateComponents starsAnimation;
    public ActivateComponents xpAnimation;
    public ActivateComponents softCashAnimation;
    public ActivateComponents crownAnimation;
    public ActivateComponents energyAnimation;
    public ActivateComponents onCompleteXpAnimation;
    public ActivateComponents onCompleteSoftCashAnimation;
    public ActivateComponents onCompleteCrownsAnimation;
    public ActivateComponents onCompleteEnergyAnimation;

    public bool debugTest;

	public CanvasGroup contentCanvasGroup;
	public CanvasGroup starsCanvasGroup;
	public CanvasGroup xpCanvasGroup;
	public CanvasGroup softCashCanvasGroup;
	public CanvasGroup crownCanvasGroup;
	public CanvasGroup energyCanvasGroup;
	public CanvasGroup continueButttonCanvasGroup;

    [Header("Value(XP, soft, etc...) tween properties")]
    public float xpValueAnimationDuration = 0.5f;
    public float softCashValueAnimationDuration = 0.5f;
    public float crownsValueAnimationDuration = 0.5f;
    public float energyValueAnimationDuration = 0.5f;

    [Header("Stars properties")]
    public Image filledStar1;
    public Image filledStar2;
    public Image filledStar3;
    public List<MonoBehaviour> star1FillingAnimation;
    public List<MonoBehaviour> star2FillingAnimation;
    public List<MonoBehaviour> star3FillingAnimation;

    [Header("Delays")]
    public float mainContentDelay;
    public float starsGlobalDelay;
    public float starsAnimationDuration;
    public float xpValueAnimationDelay;
    public float softCastValueAnimationDelay;
    public float crownsValueAnimationDelay;
    public float energyValueAnimationDelay;

    /// <summary>
    /// Tween targets that DOTween counts up from 0. They are written into the texts on every
    /// update.
    /// </summary>
    private int xpValueToTween;
    private int softCashValueToTween;
    private int crownsValueToTween;
    private int energyValueToTween;

    public int numberOfStars;
    public int xpGained;
    public int softCashGained;
    public int crownsGained;
    public int energyGained;
    public bool showCrowns = true;

    /// <summary>
    /// Energy gained is set equal to the star count, so 3 stars give 3 energy. Crowns are switched
    /// back on here, so to hide them, ShowCrowns must be called after InitPopup and before
    /// AnimateContent runs.
    /// </summary>
    public void InitPopup(int numberOfStars, int xpGained, int softCashGained, int crownGained) {
		
        this.numberOfStars = numberOfStars;
        this.xpGained = xpGained;
        this.softCashGained = softCashGained;
        energyGained = numberOfStars;
		crownsGained = crownGained;

		showCrowns = true;
		crownIcon.enabled = crownsValueText.enabled = true;


	}
    public void ShowCrowns(bool show, int crownsGained){
        showCrowns = show;
        crownIcon.enabled = crownsValueText.enabled = show;
        this.crownsGained = crownsGained;
    }

    /// <summary>
    /// Ticking debugTest in the inspector replays the sequence once; the flag is cleared first so
    /// it does not fire again.
    /// </summary>
    private void Update() {
        if ( debugTest) {
            debugTest = false;

            Animate();
        }
    }

    /// <summary>
    /// Every panel is hidden and every text is set to "0" before the sequence starts. Only the XP
    /// counter is reset here; the other counters are reset in AnimateContent just before their
    /// tweens are created.
    /// </summary>
    public void Animate() {
        popinAnimation.ForceEnable();

        //reset values
        xpValueText.text = "0";
        softCashValueText.text = "0";
        crownsValueText.text = "0";
        energyValueText.text = "0";

        xpValueToTween = 0;


		contentCanvasGroup.alpha = 0f;
		starsCanvasGroup.alpha = 0f;
		xpCanvasGroup.alpha = 0f;
		softCashCanvasGroup.alpha = 0f;
		crownCanvasGroup.alpha = 0f;
		energyCanvasGroup.alpha = 0f;
		continueButttonCanvasGroup.alpha = 0f;


		// AnimateContent is handed to DelayedAction with mainContentDelay as its delay.
		this.DelayedAction(AnimateContent, mainContentDelay);

    }

    private void AnimateContent() {

        contentPopinAnimation.ForceEnable();
        contentCanvasGroup.alpha = 1f;
        continueButttonCanvasGroup.alpha = 1f;


        // The delay reserves time for the stars. For example, with an xp delay of 0.2, a
        // starsGlobalDelay of 0.5, a starsAnimationDuration of 0.4 and 3 stars, the counter waits
        // 0.2 + 0.5 + 1.2 = 1.9 seconds. OnStart reveals the panel only when counting begins,
        // after that wait.
        DOTween.To(() => xpValueToTween, x => xpValueToTween = x, xpGained, xpValueAnimationDuration)
            .SetDelay(xpValueAnimationDelay + starsGlobalDelay + starsAnimationDuration * numberOfStars)
            .OnUpdate(() => xpValueText.text = xpValueToTween.ToString())
            .OnStart(() => {
					xpCanvasGroup.alpha = 1f;
					xpAnimation.ForceEnable();
				})
            .OnComplete(() => onCompleteXpAnimation.ForceEnable());

        softCashValueToTween = 0;
        DOTween.To(() => softCashValueToTween, x => softCashValueToTween = x, softCashGained, softCashValueAnimationDuration)
            .SetDelay(softCastValueAnimationDelay + starsGlobalDelay + starsAnimationDuration * numberOfStars)
                .OnUpdate(() => softCashValueText.text = softCashValueToTween.ToString())
                .OnStart(() => {
					softCashCanvasGroup.alpha = 1f;
					softCashAnimation.ForceEnable();
				})
            .OnComplete(() => onCompleteSoftCashAnimation.ForceEnable());

        energyValueToTween = 0;
        // Energy counts up to energyGained, which equals the star count set in InitPopup.
        DOTween.To(() => energyValueToTween, x => energyValueToTween = x, energyGained, energyValueAnimationDuration)
            .SetDelay(energyValueAnimationDelay + starsGlobalDelay + starsAnimationDuration * numberOfStars)
                .OnUpdate(() => energyValueText.text = energyValueToTween.ToString())
                .OnStart(() => {
					energyCanvasGroup.alpha = 1f;
					energyAnimation.ForceEnable();
				})
            .OnComplete(() => {
					// The ambient loop starts here only when crowns are hidden; otherwise the
					// crowns tween starts it, so only one of the two tweens starts it.
					if(!showCrowns){
						var audiomanagerVictory = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
						// Channel 0 gets the ambient clip, is set to loop, and then StartFade is
						// called on it.
						audiomanagerVictory.SetupClip(0, AudioTag.ambient, 1);
						audiomanagerVictory.Loop(0, true);
						audiomanagerVictory.StartFade(0, 2f, 0.4f);
					}
				});
			// When crowns are hidden, no crowns tween is created, so the crowns panel keeps alpha
			// 0 and its text stays at "0".
			if(showCrowns){
				crownsValueToTween = 0;
				DOTween.To(() => crownsValueToTween, x => crownsValueToTween = x, crownsGained, crownsValueAnimationDuration)
					.SetDelay(crownsValueAnimationDelay + starsGlobalDelay + starsAnimationDuration * numberOfStars)
					.OnUpdate(() => crownsValueText.text = crownsValueToTween.ToString())
						.OnStart(() => {
					crownCanvasGroup.alpha = 1f;
					crownAnimation.ForceEnable();
				})
					.OnComplete(() => {
						onCompleteCrownsAnimation.ForceEnable();
						var audiomanagerVictory = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();

						audiomanagerVictory.SetupClip(0, AudioTag.ambient, 1);
						audiomanagerVictory.Loop(0, true);
						audiomanagerVictory.StartFade(0, 2f, 0.4f);
					});
			}

        // The stars start starsGlobalDelay after the content. This delay is measured from the same
        // moment as the counters' delays.
        this.DelayedAction(AnimateStars, starsGlobalDelay);
    }

    private void AnimateStars() {
        starsAnimation.ForceEnable();
        starsCanvasGroup.alpha = 1f;

        // Fills are cleared and the stars deactivated so that a replay starts from empty stars.
        filledStar3.fillAmount = filledStar2.fillAmount = filledStar1.fillAmount = 0;

        filledStar1.gameObject.SetActive(false);
        filledStar2.gameObject.SetActive(false);
        filledStar3.gameObject.SetActive(false);

		AudioManagerScript audiomanager = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();

		// Plays the sound matching the star count. A count of 0, or more than 3, plays no sound.
		if (numberOfStars == 1) {
				audiomanager.SetupClip(3, AudioTag.sun1, 2);
				audiomanager.SetVolume(3, 1f);
				audiomanager.Play(3);
			} else if (numberOfStars == 2) {
				audiomanager.SetupClip(3, AudioTag.sun2, 2);
				audiomanager.SetVolume(3, 1f);
				audiomanager.Play(3);
			} else if (numberOfStars == 3) {
				audiomanager.SetupClip(3, AudioTag.sun3, 2);
				audiomanager.SetVolume(3, 1f);
				audiomanager.Play(3);
		}
			  



        // The checks are cumulative, so 2 stars animate star 1 at delay 0 and star 2 at
        // delayBetweenStarFillingAnimations.
        if (numberOfStars >= 1) {
            AnimateStar( filledStar1.gameObject, star1FillingAnimation, 0 );
       
	   }

        if (numberOfStars >= 2) {
            AnimateStar(filledStar2.gameObject, star2FillingAnimation, delayBetweenStarFillingAnimations);
        }

        if (numberOfStars >= 3) {
            AnimateStar(filledStar3.gameObject, star3FillingAnimation, delayBetweenStarFillingAnimations *2);
        }
    }

    /// <summary>
    /// After the delay, activates the star and enables every component in its list. Null entries,
    /// such as empty slots in the inspector list, are skipped.
    /// </summary>
    private void AnimateStar(GameObject star, List<MonoBehaviour> starAnimation, float delay ) {
       

        this.DelayedAction(() => {
            star.SetActive(true);

            foreach (var fillingComponent in starAnimation) {

                if (fillingComponent != null) {
                    fillingComponent.enabled = true;
                }
                
            }
        }, delay);

    }
}
