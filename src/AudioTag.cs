// Clips loaded by AudioManagerScript (Music must stay 1, the music voice type); the lower-case names are other names for the same clips.
public enum AudioTag
{
	Background,
	Music,
	SoundLandHard,
	SoundLandJump,
	SoundButtonPress,
	SoundCelebrateAppear,
	SoundCelebrateSmall,
	SoundResourceSpend,
	SoundPopupOpen,
	SoundSun1Appear,
	SoundSun2Appear,
	SoundSun3Appear,

	ambient = Background,
	button_press = SoundButtonPress,
	celebrate = SoundCelebrateAppear,
	celebratesmall = SoundCelebrateSmall,
	resource_spend = SoundResourceSpend,
	sun1 = SoundSun1Appear,
	sun2 = SoundSun2Appear,
	sun3 = SoundSun3Appear
}
