/*
 * Fills an evolution result panel with a title, a level change and a power change, then starts an
 * Animatable PopIn with a rising delay on each label, arrow and the OK button. Init reads
 * GetComponent<Animatable>() on each animated element without a null check, so every one of them
 * needs that component and all fields must be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;
using Blaze;

public class EvolveScript : MonoBehaviour
{
    public Text Title;
    public Text LevelTitle;
    public Text PreviousLevel;
    public Text NextLevel;
    public Text PowerTitle;
    public Text PreviousPower;
    public Text NextPower;
    public Text OkButtonText;

    public Image LevelArrow;
    public Image PowerArrow;

    public Image SpiritImageLeft;

    public GameObject SpiritFrame;
    public GameObject OkButton;

    public void Init(string title, string levelTitle, int previousLevel, int nextLevel, string powerTitle, int previousPower, int nextPower, string okButton)
    {
        // The title gets its text but no PopIn, so it shows at once while the rest appear later.
        Title.text = title;

        LevelTitle.text = levelTitle;
        // Delays rise by about 0.17 s per element, from 0.33 s here to 1.67 s for the OK button.
        // Each row therefore appears as title, old value, arrow, new value.
        LevelTitle.GetComponent<Animatable>().PopIn().Delay(0.33f);

        PreviousLevel.text = previousLevel.ToString();
        PreviousLevel.GetComponent<Animatable>().PopIn().Delay(0.50f);

        LevelArrow.GetComponent<Animatable>().PopIn().Delay(0.67f);

        NextLevel.text = nextLevel.ToString();
        NextLevel.GetComponent<Animatable>().PopIn().Delay(0.83f);

        PowerTitle.text = powerTitle;
        PowerTitle.GetComponent<Animatable>().PopIn().Delay(1.0f);

        PreviousPower.text = previousPower.ToString();
        PreviousPower.GetComponent<Animatable>().PopIn().Delay(1.17f);

        PowerArrow.GetComponent<Animatable>().PopIn().Delay(1.33f);

        NextPower.text = nextPower.ToString();
        NextPower.GetComponent<Animatable>().PopIn().Delay(1.50f);

        OkButtonText.text = okButton;
        OkButton.GetComponent<Animatable>().PopIn().Delay(1.67f);

    }

	// Update is called once per frame
	void Update ()
    {
		
	}
}
