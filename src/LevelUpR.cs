/*
 * Fills a level-up panel with a title, a level change and a shaman health change, then starts an
 * Animatable PopIn with a staggered delay on each label, arrow and the OK button. Animate opens
 * the popup separately through openPopup.ForceEnable, so texts and opening are two independent
 * calls. Every animated element needs an Animatable component, because GetComponent results are
 * used without a null check.
 */
using UnityEngine;
using UnityEngine.UI;
using Blaze;

public class LevelUpR : MonoBehaviour
{
    public Text LevelUpTitle;
    public Text LevelUpLevel;
    public Text LevelUpShamanHealth;
    public Text LevelUpOK;
    public Text PreviousLevel;
    public Text NextLevel;
    public Text PreviousHealth;
    public Text NextHealth;
    public Image LevelArrow;
    public Image HealthArrow;
    public GameObject OkButton;

    [Header("Animation")]
    public ActivateComponents openPopup;
    public ActivateComponents closePopup;

    [Header("Debug test")]
    public bool debugTest = false;

    public void Init(string levelUpTitle, string levelUpLevel, string levelUpShamanHealth, string levelUpOK, int previousLevel, int nextLevel, int previousHealth, int nextHealth)
    {
        // The title is set without PopIn, so it is visible before the staggered elements.
        LevelUpTitle.text = levelUpTitle;

        LevelUpLevel.text = levelUpLevel;
        // Delays step by about 0.17 s: 0.33 level label, 0.50 old level, 0.67 arrow, 0.83 new
        // level, then 1.0 to 1.50 for the health row and 1.67 for the OK button.
        LevelUpLevel.GetComponent<Animatable>().PopIn().Delay(0.33f);

        PreviousLevel.text = previousLevel.ToString();
        PreviousLevel.GetComponent<Animatable>().PopIn().Delay(0.50f);

        LevelArrow.GetComponent<Animatable>().PopIn().Delay(0.67f);

        NextLevel.text = nextLevel.ToString();
        NextLevel.GetComponent<Animatable>().PopIn().Delay(0.83f);


        // The health row reuses the level row's timing, shifted by about 0.67 s, so it starts just
        // after the new level appears.
        LevelUpShamanHealth.text = levelUpShamanHealth;
        LevelUpShamanHealth.GetComponent<Animatable>().PopIn().Delay(1.0f);

        PreviousHealth.text = previousHealth.ToString();
        PreviousHealth.GetComponent<Animatable>().PopIn().Delay(1.17f);

        HealthArrow.GetComponent<Animatable>().PopIn().Delay(1.33f);

        NextHealth.text = nextHealth.ToString();
        NextHealth.GetComponent<Animatable>().PopIn().Delay(1.50f);

        LevelUpOK.text = levelUpOK;
        OkButton.GetComponent<Animatable>().PopIn().Delay(1.67f);
    }

    // Update is called once per frame
    void Update()
    {
        if (debugTest)
        {
            debugTest = false;
        }
    }

    /// <summary>
    /// Animate this instance.
    /// </summary>
    public void Animate()
    {
        // Only the open transition is triggered here. The panel must already have openPopup
        // assigned in the inspector, or this call throws.
        openPopup.ForceEnable();
    }
}
