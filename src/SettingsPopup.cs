/*
 * Binds five UI switches to the Settings object held by the SettingsScript component on the object
 * tagged Meta. Each switch handler copies the switch state into that Settings object. The sound
 * and music handlers also pass the change to the audio manager, and only music is also written to
 * PlayerPrefs. Refresh sets the switches from the stored values and fills the title and labels
 * with localized text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup :MonoBehaviour {
	public Settings settings;
	GameObject Meta;

	public Switch SoundSwitch;
	public Switch MusicSwitch;
	public Switch NotificationsSwitch;
	public Switch FacebookSwitch;
	public Switch GPSwitch;

	void Awake(){
		settings = new Settings();
		Meta = GameObject.FindGameObjectWithTag("Meta");
		// Settings is a class, so this assignment shares the Meta component's instance, and the
		// handlers below write straight into it. The object created two lines above is discarded.
		settings = Meta.GetComponent<SettingsScript>().settings;
	}

	public void OnSoundSwitch(){
		settings.isSoundOn = SoundSwitch.On;
		AudioManagerScript.SetSoundEnable (settings.isSoundOn);
	}

	public void OnMusicSwitch(){
		settings.isMusicOn = MusicSwitch.On;
		PlayerPrefs.SetString("MusicEnable", settings.isMusicOn.ToString());
		AudioManagerScript.SetMusicEnable (settings.isMusicOn);
	}

	public void OnNotificationsSwitch(){
		settings.isNotificationsOn = NotificationsSwitch.On;
	}
		
	public void OnFacebookSwitch(){
		settings.isFacebookOn = FacebookSwitch.On;
	}

	public void OnGPSwitch(){
		settings.isGPOn = GPSwitch.On;
	}

	public void Refresh(){
		this.SoundSwitch.Refresh(settings.isSoundOn);
		this.MusicSwitch.Refresh(settings.isMusicOn);
		this.NotificationsSwitch.Refresh(settings.isNotificationsOn);
		this.FacebookSwitch.Refresh(settings.isFacebookOn);
		this.GPSwitch.Refresh(settings.isGPOn);

		transform.Find ("Title").GetComponent<Text> ().text = Blaze.Localization.Get ("Settings_Title");
		transform.Find ("SoundSwitch/Label").GetComponent<Text> ().text = Blaze.Localization.Get ("Settings_Sound");
		transform.Find ("MusicSwitch/Label").GetComponent<Text> ().text = Blaze.Localization.Get ("Settings_Music");
		transform.Find ("NotificationsSwitch/Label").GetComponent<Text> ().text = Blaze.Localization.Get ("Settings_Notifications");
		transform.Find ("FacebookSwitch/Label").GetComponent<Text> ().text = Blaze.Localization.Get ("Settings_FBSignIn");
		transform.Find ("GPSwitch/Label").GetComponent<Text> ().text = Blaze.Localization.Get ("Settings_GPSignIn");
	}
}
