/*
 * Keeps a pool of AudioSource voices on this GameObject and plays clips on them. Clips are loaded
 * from Resources into an array indexed by AudioTag. Awake sizes the per-voice arrays and reads the
 * music preference, and Init must then be called to create the sources before any voice method or
 * Update fade runs. StartFade and StopFade record a start time, a duration and a starting volume,
 * and Update ramps each voice's volume from those values every frame. The music and sound flags
 * are static, so all instances share them.
 */
using UnityEngine;

public class AudioManagerScript : MonoBehaviour {
	
	private bool InitDone = false;
	private AudioSource[] audiovoices;
	
	/// <summary>
	/// Read in Awake to size every per-voice array, and used as the loop bound in Init and Update.
	/// </summary>
	public int numberofvoices;
	private AudioClip[] audioclips;
	private int[] audiotypes;
	
	//Sounds Resources Setup
	
	private AudioClip[] Ambient;
	private AudioClip Music;
	private AudioClip A_Tiger, A_Turtle, A_Shark;
	private AudioClip I_Tiger, I_Turtle, I_Shark;
	
	//private for effect (fade in/out Ex)
	
	private bool[] StartFadeOut;
	private float[] StartFadeTime;
	private float[] FadeTime;
	private float[] StartVolume;
	private bool[] StartFadeIn;
	private float[] MaxVolumeForFade;
	 
	private static bool musicEnable = false;
    private static bool soundEnable = false;

    void Awake(){
		InitDone = false;
        // Sized by the number of AudioTag names so each tag's integer value indexes a slot; tags
        // that are not loaded below stay null.
        audioclips = new AudioClip[System.Enum.GetNames(typeof(AudioTag)).Length];
        audiovoices = new AudioSource[numberofvoices];
        audiotypes = new int[numberofvoices];
        StartFadeOut = new bool[numberofvoices];
        StartFadeIn = new bool[numberofvoices];
        MaxVolumeForFade = new float[numberofvoices];
		
        StartFadeTime = new float[numberofvoices];
        FadeTime = new float[numberofvoices];
        StartVolume = new float[numberofvoices];
		
        for (int i = 0; i < numberofvoices;i++)
        {
            StartFadeOut[i] = false;
            StartFadeIn[i] = false;
        }
		
		audioclips[(int)AudioTag.Background]= Resources.Load("Audio/InGame_Ambience") as AudioClip;
		audioclips[(int)AudioTag.Music]		= Resources.Load("Audio/InGame_Music") as AudioClip;
		
		audioclips[(int)AudioTag.SoundLandHard]= Resources.Load("Audio/InGame_Character_LandHard") as AudioClip;
		audioclips[(int)AudioTag.SoundLandJump]= Resources.Load("Audio/InGame_Character_LandJump") as AudioClip;

        audioclips[(int)AudioTag.SoundButtonPress] = Resources.Load("Sounds/Snd_ButtonPress") as AudioClip;
        audioclips[(int)AudioTag.SoundCelebrateAppear] = Resources.Load("Sounds/Snd_CelebrateAppear") as AudioClip;
        audioclips[(int)AudioTag.SoundCelebrateSmall] = Resources.Load("Sounds/Snd_CelebrateSmall") as AudioClip;
        audioclips[(int)AudioTag.SoundResourceSpend] = Resources.Load("Sounds/Snd_ResourceSpend") as AudioClip;
        audioclips[(int)AudioTag.SoundPopupOpen] = Resources.Load("Sounds/Snd_PopupOpen") as AudioClip;
        audioclips[(int)AudioTag.SoundSun1Appear] = Resources.Load("Sounds/Snd_Sun1_Appear") as AudioClip;
        audioclips[(int)AudioTag.SoundSun2Appear] = Resources.Load("Sounds/Snd_Sun2_Appear") as AudioClip;
        audioclips[(int)AudioTag.SoundSun3Appear] = Resources.Load("Sounds/Snd_Sun3_Appear") as AudioClip;

        // The preference is stored as a string: only the exact value "True" enables music, and any
        // other stored value disables it.
        if (PlayerPrefs.HasKey("MusicEnable"))
        {
            string tmpBool = PlayerPrefs.GetString("MusicEnable");
            if (tmpBool == "True")
            {
                musicEnable = true;
            }
            else
            {
                musicEnable = false;
            }
        }
        else
        {
            musicEnable = true; // music is enabled by default on first launch
        }

        // Sound is switched on at every Awake, whatever was set before.
        soundEnable = true;

    }
	
	/// <summary>
	/// The type decides gating: type 1 voices follow the music flag, type 2 voices follow the sound
	/// flag, and other values are never blocked.
	/// </summary>
	public void SetupClip(int voiceID, AudioTag tag, int type){
		audiovoices[voiceID].clip = audioclips[(int)tag];
		audiotypes [voiceID] = type;
	}
	
	public void SetupWithClip(int voiceID, AudioClip clip, int type){
		audiovoices[voiceID].clip = clip;
		audiotypes [voiceID] = type;
	}
	
	public void Play(int voiceID)
	{
		// A gated voice is skipped silently, without an error and without changing its state.
		if (audiotypes[voiceID] ==1 && !musicEnable)
			return;
		if (audiotypes[voiceID] ==2 && !soundEnable)
			return;

		audiovoices[voiceID].Play();
	}
	
	public void SetVolume(int voiceID,float volume)
	{
		audiovoices[voiceID].volume = volume;
	}

	public static void SetMusicEnable(bool state)
	{
		musicEnable = state;
	}

	
	public static void SetSoundEnable(bool state)
	{
		soundEnable = state;
	}
	
	
	/// <summary>
	/// Fades out from the current volume. For example, at volume 0.8 with fadingtime 2, the volume
	/// is 0.4 after one second, and Update stops the source at zero.
	/// </summary>
	public void StopFade(int voiceID, float fadingtime)
	{
		if (audiotypes[voiceID] ==1 && !musicEnable)
			return;
		if (audiotypes[voiceID] ==2 && !soundEnable)
			return;
		StartFadeOut[voiceID] = true;
		StartFadeIn[voiceID] = false;
        StartFadeTime[voiceID] = Time.time;
        FadeTime[voiceID] = fadingtime;
        StartVolume[voiceID] = audiovoices[voiceID].volume;
	
	}
	
	/// <summary>
	/// Fades in from silence up to MaxVolume. For example, with MaxVolume 0.5 and fadingtime 2, the
	/// volume is 0.25 after one second and is clamped at 0.5 from two seconds on.
	/// </summary>
	public void StartFade(int voiceID, float fadingtime , float MaxVolume = 1.0f)
	{
		if (audiotypes[voiceID] ==1 && !musicEnable)
			return;
		if (audiotypes[voiceID] ==2 && !soundEnable)
			return;
		StartFadeIn[voiceID] = true;
		StartFadeOut[voiceID] = false;
		MaxVolumeForFade[voiceID] = MaxVolume;
        StartFadeTime[voiceID] = Time.time;
        FadeTime[voiceID] = fadingtime;
        audiovoices[voiceID].volume = 0.0f;
        StartVolume[voiceID] = 0.0f;
       
		Play(voiceID);
	}
	
	public void Loop(int voiceID,bool loop)
	{
		audiovoices[voiceID].loop =  loop;
	}
	
	/// <summary>
	/// Each call adds numberofvoices new AudioSource components and replaces the stored references.
	/// </summary>
	public void Init(){
        for (int i = 0; i < numberofvoices; i++)
        {
            audiovoices[i] = gameObject.AddComponent<AudioSource>();
        }
		InitDone = true;
    }
	
	// Update is called once per frame
	void Update () {
		if (InitDone)
		{
			for (int i = 0; i < numberofvoices;i++)
		    {
				if (StartFadeOut[i])
			    {
                    // Linear ramp: elapsed time divided by the duration goes from 0 to 1, which
                    // scales the start volume down to zero.
                    audiovoices[i].volume = StartVolume[i] * (1.0f - (Time.time - StartFadeTime[i]) / FadeTime[i]);
                    if (audiovoices[i].volume <= 0.0f)
                    {
                        audiovoices[i].volume = 0.0f;
                        StartFadeOut[i] = false;
                        audiovoices[i].Stop();
                    }
				}
				
				if (StartFadeIn[i])
			    {
					
                    // StartVolume is 0 here, so the factor is just the elapsed fraction times
                    // MaxVolumeForFade.
                    audiovoices[i].volume = MaxVolumeForFade[i] * (StartVolume[i] + ((Time.time - StartFadeTime[i])) / FadeTime[i]);
                   
                    if (audiovoices[i].volume >= (1.0f) * MaxVolumeForFade[i])
                    {
                        audiovoices[i].volume = (1.0f) * MaxVolumeForFade[i];
                        StartFadeIn[i] = false;
                    }
				}
				
				// Every frame, voices whose type equals the AudioTag.Music value are kept in step
				// with the music flag: they are stopped while the flag is off and re-enabled and
				// played whenever they are not playing while it is on.
				if ((musicEnable == false)&&(audiotypes[i]==(int)AudioTag.Music)&&(audiovoices[i].isPlaying))
				{
					audiovoices[i].Stop();
				}
				if ((musicEnable == true)&&(audiotypes[i]==(int)AudioTag.Music)&&(!audiovoices[i].isPlaying))
				{
					audiovoices[i].enabled = true;
					audiovoices[i].Play();
				}

		        
		    }
		}
	}
}
