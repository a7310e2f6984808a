// Voice types for AudioManagerScript.SetupClip: 1 music, 2 sound.
public static class AudioMix
{
	public const int UI_Dry = 2;
}
