using UnityEngine;
using Blaze;

// The fight-start effect, added by GameWorldScript and run when the fight starts: the Attack button and the opponent preview leave, a sound plays.
public class FightStartScript : MonoBehaviour {

	public void Execute() {
		GameObject attack = GameObject.Find("AtkButtonR");
		attack.GetComponent<Animatable>().PopOut(() => attack.SetActive(false));
		GameObject preview = GameObject.Find("HUD_TopPreview");
		preview.GetComponent<Animatable>().PopOut(() => preview.SetActive(false));
		AudioManagerScript audiomanager = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
		audiomanager.SetupClip(3, AudioTag.celebratesmall, 2);
		audiomanager.Play(3);
	}
}
