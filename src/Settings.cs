/*
 * Serializable on/off flags for sound, music, notifications, Facebook and GP sign-in.
 */
using UnityEngine;

[System.Serializable]
public class Settings{
	public bool isSoundOn;

	public bool isMusicOn;

	public bool isNotificationsOn;

	public bool isFacebookOn;

	public bool isGPOn;
}
