using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.NativeBridge;

/// <summary>
/// Manages all sounds effects and music.
/// </summary>
public class SoundManager : Manager
{
	private static SoundManager instance = null;
	
	//music
	private bool musicEnabled = false;
	private bool soundEffectsEnabled = false;
	private AudioSource musicSource = null;
	
	//sound
	private Hashtable cachedClips = null;
	private List<AudioSource> loopingSfx = null;
	private string currentMusicBundle;
	private string currentMusicAssetPath;
	
	//fading
	private bool fadingMusic = false;
	private float fadeMusicVolume = 0f;
	private float fadeMusicDuration = 0f;

    private float deviceVolume = 1f;

    public SoundManager() {
    }

	public static SoundManager GetInstance()
	{
		return Manager.GetInstance<SoundManager>(ref instance);
	}
	
	void Awake()
	{
		PrepareSources();
	}

	public bool IsSoundEnabled()
	{
		return this.soundEffectsEnabled;
	}

	private void PrepareSources()
	{
		if(PlayerPrefs.HasKey("PlayerPrefs_MusicOn") == true)
		{
			int musicOn = PlayerPrefs.GetInt("PlayerPrefs_MusicOn");
            // Convert.ToBoolean treats any nonzero int as true.
            if (Convert.ToBoolean(musicOn) == true)
            {
				musicEnabled = true;
			}
			else
			{
				musicEnabled = false;
			}
		}
		else
		{
			// A missing key defaults to on and is written back as 1.
			musicEnabled = true;
			PlayerPrefs.SetInt("PlayerPrefs_MusicOn", 1);
		}

		if(PlayerPrefs.HasKey("PlayerPrefs_SoundEffectsOn") == true)
		{
			int sfxOn = PlayerPrefs.GetInt("PlayerPrefs_SoundEffectsOn");
            if (Convert.ToBoolean(sfxOn) == true)
            {
				soundEffectsEnabled = true;
			}
			else
			{
				soundEffectsEnabled = false;
			}
		}
		else
		{
			soundEffectsEnabled = true;
			PlayerPrefs.SetInt("PlayerPrefs_SoundEffectsOn", 1);
		}
		
		cachedClips = new Hashtable();

		//setup music
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.volume = 1.0f;
		
		//setup looping sfx
		loopingSfx = new List<AudioSource>();
		
		//setup fading
		fadeMusicVolume = 1.0f;
		
        // Read once here. Later changes arrive through OnDeviceVolumeChanged.
        deviceVolume = NativeBridgeManager.DeviceVolume();
        PSLog.Log(this, "Initial device volume: " + deviceVolume);

        PlayerPrefs.Save();
	}

	private void CheckFadeMusic()
	{
		if(musicSource != null)
		{
			// A zero duration jumps straight to the target and avoids dividing by zero below.
			if(fadeMusicDuration == 0.0f) //snap!
			{
				musicSource.volume = fadeMusicVolume;
			}
			else if(musicSource.volume < fadeMusicVolume)
			{
				// Step per frame is deltaTime / timeScale / duration. Dividing by timeScale
				// cancels the time scaling. Example: duration 2, deltaTime 0.008 at timeScale 0.5
				// gives 0.016 / 2 = 0.008, so 0 to 1 takes 2 real seconds. A zero timeScale uses 1
				// to avoid dividing by zero.
				musicSource.volume = Mathf.Min(fadeMusicVolume, musicSource.volume + ((Time.deltaTime / (Time.timeScale != 0.0f ? Time.timeScale : 1.0f)) / fadeMusicDuration));
			}
			else if(musicSource.volume > fadeMusicVolume)
			{
				musicSource.volume = Mathf.Max(fadeMusicVolume, musicSource.volume - ((Time.deltaTime / (Time.timeScale != 0.0f ? Time.timeScale : 1.0f)) / fadeMusicDuration));
			}
			
			// Min and Max clamp to the exact target, so this equality ends the fade.
			if(musicSource.volume == fadeMusicVolume)
			{
				fadingMusic = false;
			}
		}
		else
		{
			fadingMusic = false;
		}
	}

	//---private clip play methods---
	
	private void coPlayAudioSourceAfterDelay(AudioSource source, float delay, bool removeWhenFinished)
	{
		if(source != null)
		{
			source.PlayDelayed(delay);
			if(removeWhenFinished)
			{
				// Destroyed one second after the delay plus the clip length.
				GameObject.Destroy(source, delay + source.clip.length + 1.0f);
			}
		}
	}

	private IEnumerator coPlayMusicAfterDelay(float afterDelay, float fadeInDuration)
	{
		if(afterDelay > 0.0f && Time.timeScale > 0.0f)
		{
			// WaitForSeconds runs on scaled time, so the delay is multiplied by timeScale to keep it
			// in real seconds. Example: 2 s at timeScale 0.5 waits 1 scaled second. When
			// timeScale is 0 the delay is skipped entirely.
			yield return new WaitForSeconds(afterDelay * Time.timeScale);
		}
		if(fadeInDuration != 0f) {
			//remember fade value
			float fadeVolume = musicSource.volume;

			// Set volume low to fade faster.
			musicSource.volume = 0.0f;

			//play music and fade in
			musicSource.Play();
			FadeMusic(fadeVolume, fadeInDuration);
		} else {
			musicSource.Play();
		}
	}

	private IEnumerator coPlayMusicAfterDelayOnce(float afterDelay, float fadeInDuration)
	{
		if(afterDelay > 0.0f && Time.timeScale > 0.0f)
		{
			yield return new WaitForSeconds(afterDelay * Time.timeScale);
		}
		if (fadeInDuration != 0f)
		{
			//remember fade value
			float fadeVolume = musicSource.volume;

			// Set volume low to fade faster.
			musicSource.volume = 0.0f;

			//play music and fade in
			musicSource.PlayOneShot(musicSource.clip);
			FadeMusic(fadeVolume, fadeInDuration);
		}
		else
		{
			musicSource.PlayOneShot(musicSource.clip);
		}
	}
	
	private IEnumerator coSwitchMusicAfterDelay(string bundleName, string musicPath, float volume = 1.0f, float afterDelay = 0, float fadeInDuration = 0, bool loop = true)
	{
		// The names are recorded before the delay and the load. A repeat call for the same track
		// during that time therefore does not start a second load.
		currentMusicBundle = bundleName;
		currentMusicAssetPath = musicPath;
		
		if(afterDelay > 0.0f && Time.timeScale > 0.0f)
		{
			yield return new WaitForSeconds(afterDelay * Time.timeScale);
		}
		
		AssetBundleManager.GetAssetFromBundle<AudioClip>(bundleName, musicPath, delegate(AudioClip musicClip)
		{
			if(musicClip != null)
			{
				musicSource.clip = musicClip;
				musicSource.volume = volume;
				musicSource.loop = loop;
				// PlayMusic does nothing while music is disabled, so the clip is assigned but
				// stays silent.
				PlayMusic(0, fadeInDuration);
			}
			else
			{
				PSLog.LogError(this, "Unable to load missing music: bundle[" + bundleName + "] name[" + musicPath + "]");
			}
		},
		false, false, false, true);
	}

	IEnumerator coFadeMusicAfterDelay(float volume, float duration, float delay)
	{
		if(delay > 0.0f && Time.timeScale> 0.0f)
		{
			yield return new WaitForSeconds(delay * Time.timeScale);
		}
		
		FadeMusic(volume, duration);
	}

	//see if a clip is valid for playback and play it
	private void TryToPlayClip(AudioSource source, AudioClip clip, bool loop, float volume, float afterDelay, bool removeWhenFinished)
	{
		if(clip != null && source != null)
		{
			source.clip = clip;
			source.loop = loop;
			source.volume = volume;
			if(loop)
			{
				loopingSfx.Add(source);
			}

			//delay if needed
			coPlayAudioSourceAfterDelay(source, afterDelay, removeWhenFinished);		
		}
		else
		{
			PSLog.LogError(this, "Could not locate sound effect: name[" + source.name + "]");
		}
	}
	
	//directly play an audio source
	private void PlaySource(AudioSource source, bool removeWhenFinished)
	{
		if(source == null){return;}
		
		source.Play();
		if(removeWhenFinished)
		{
			// Destroyed one second after the clip length.
			GameObject.Destroy(source, source.clip.length + 1.0f);
		}
	}
	
	public void ClearCache()
	{
		cachedClips.Clear();
	}
	
	private void SndDebug(string msg)
	{
		string fullDebug = msg + "\n";
		AudioSource[] allSources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource source in allSources)
		{
			fullDebug += "   AUDIO SOURCE: " + (source.clip ? source.clip.name : "unknown") + "\n";
		}
		PSLog.Log(this, fullDebug);
	}

	/// <summary>
	/// Returns the path where the given SFX is supposed to be stored.
	/// </summary>
	public string GetSoundPath(SoundList sound)
	{
		// Example: a SoundList value named X maps to "audio/X". StopSoundEffect(SoundList)
		// compares the bare name against clip.name.
		return string.Format("audio/{0}", sound);
	}
	
	public void Update()
	{
		if(fadingMusic)
		{
			CheckFadeMusic();
		}
	}


    public void SwitchMusic(string bundleName, SoundList musicPath, float volume = 1.0f, float afterDelay = 0, float fadeInDuration = 0, bool loop = true)
    {
        SwitchMusic(bundleName, GetSoundPath(musicPath), volume, afterDelay, fadeInDuration, loop);
    }
	
	//switch music after a delay
	public void SwitchMusic(string bundleName, string musicPath, float volume = 1.0f, float afterDelay = 0, float fadeInDuration = 0, bool loop = true)
	{
		// If new music, start our coroutine to switch out the tracks
		if (bundleName != currentMusicBundle || musicPath != currentMusicAssetPath || loop == false)
		{
            StartCoroutine(coSwitchMusicAfterDelay(bundleName, musicPath, volume, afterDelay, fadeInDuration, loop));
			return;
		}

        // If this music has been turned off, it causes it to not play even if we switch to a new track; we expect this
        // to happen only when fading, but if we want to resume music, it needs to fade on. Set a default fade time but
        // allow this to be overriden
        if (musicSource.volume == 0f)
        {
            GetInstance().FadeMusic(volume, 0.5f);
        }
	}

	//try to play a music track WITHOUT switching the currently playing track
	//NOTE: if you want to play a music track and you have already switched to it at some other
	//time for a callback or something, you should use this call and not SwitchMusic because it
	//will work just the same and save you some redundant resource checks
	public void PlayMusic(float afterDelay = 0, float fadeInDuration = 0)
	{
		if (musicEnabled == true)
		{
			// Start our play coroutine instead of this
			StartCoroutine(coPlayMusicAfterDelay(afterDelay, fadeInDuration));
		}
	}
	
	public void PlayMusicOnce(float afterDelay = 0, float fadeInDuration = 0)
	{
		if(musicEnabled == true)
		{
			// Start our play coroutine instead of this
			StartCoroutine(coPlayMusicAfterDelayOnce(afterDelay, fadeInDuration));
		}
	}
	public void ClearMusicName()
	{
		currentMusicBundle = string.Empty;
		currentMusicAssetPath = string.Empty;
	}

	//stop the music
	public void StopMusic()
	{
		// Clearing the names makes the next SwitchMusic to the same track load it again.
		musicSource.Stop();
		musicSource.clip = null;
		
		ClearMusicName();
	}
	
	//pause the music
	public void PauseMusic()
	{
		if(musicEnabled == true)
		{
			musicSource.Pause();
		}
	}
	
	//resume the music
	public void ResumeMusic()
	{
		if(musicEnabled == true)
		{
			// Start our play coroutine instead of this
			PlayMusic();
		}
	}
	
	//fade the current music over some time
	public void FadeMusic(float volume, float duration)
	{
		if(musicEnabled == true)
		{
			fadingMusic = true;
			fadeMusicVolume = volume;
			fadeMusicDuration = duration;
		}
	}

	public bool IsMusicEnabled()
	{
		return musicEnabled;
	}

	//enable or disable music
	public void ToggleMusic()
	{
		if(PlayerPrefs.HasKey("PlayerPrefs_MusicOn") == true)
		{
			int musicOn = PlayerPrefs.GetInt("PlayerPrefs_MusicOn");
			if(Convert.ToBoolean(musicOn) == true)
			{
				// Pause must come before the flag is cleared, because PauseMusic does nothing when
				// music is disabled.
				PauseMusic();
				musicEnabled = false;
				PlayerPrefs.SetInt("PlayerPrefs_MusicOn", 0);
			}
			else
			{
				// The flag must be set first, because PlayMusic only plays when music is enabled.
				musicEnabled = true;
				PlayMusic();
				PlayerPrefs.SetInt("PlayerPrefs_MusicOn", 1);
			}
		}
		else
		{
			// Reached only if the key was removed after PrepareSources wrote it. Music is then
			// turned off.
			StopMusic();
			musicEnabled = false;
			PlayerPrefs.SetInt("PlayerPrefs_MusicOn", 0);
		}
		PlayerPrefs.Save();
	}

	//---sound playback methods---
	
	//caches a sound effect for playback, requires full url path to come down
    public void CacheSoundEffect(string bundleName, SoundList sound, Action<AudioClip> completionCallback = null)
    {
        CacheSoundEffect(bundleName, GetSoundPath(sound), completionCallback);
    }

    public void CacheSoundEffect(string bundleName, string effectPath, Action<AudioClip> completionCallback = null)
    {
		AssetBundleManager.GetAssetFromBundle<AudioClip>(bundleName, effectPath, delegate(AudioClip cachedClip)
		{
			if(cachedClip != null)
			{
				// Key is bundle and path joined by a colon, for example "b" and "audio/x" give
				// "b:audio/x". Failed loads are never cached.
				cachedClips[bundleName + ":" + effectPath] = cachedClip;
				
				if(completionCallback != null)
				{
					completionCallback(cachedClip);
				}
			}
			else
			{
				PSLog.LogError(this, "Unable to load missing sfx: bundle[" + bundleName + "] name[" + effectPath + "]");
			}
		},
		false, false, false, true);
	}

	//wait for a sound effect to finish, then run the callback
	protected IEnumerator coPlaySoundEffectComplete(float duration, Action completionCallback)
	{
		//wait for the cache to finish potentially
		yield return null;

		if(duration > 0.0f)
		{
			// Timed on TimeManager.RealTime rather than Time.deltaTime.
			float startTime = TimeManager.GetInstance().RealTime;
			while(TimeManager.GetInstance().RealTime - startTime < duration)
			{
				yield return null;
			}
		}
		
		if(completionCallback != null)
		{
			completionCallback();
		}
	}

	protected void PlaySoundEffectInternal(string bundleName, string effectPath, float volume = 1.0f, float afterDelay = 0, bool loop = false, bool replace = true, AudioSource providedSource = null, Action completionCallback = null)
	{
		//make sure we don't already have this looping sfx coming down and stop it and remove it
		bool proceed = true;
		// Looping duplicates are detected by clip name. IsLoopingSoundEffectAlreadyPlaying returns
		// false while sound is disabled, so this check never blocks then.
		string effectName = effectPath != null ? effectPath.Substring(effectPath.LastIndexOf('/') + 1) : null;
		if(loop == true && effectName != null && IsLoopingSoundEffectAlreadyPlaying(effectName))
		{
			if(replace == true)
			{
				StopLoopingSoundEffect(effectName);
			}
			else
			{
				proceed = false;
			}
		}
		
		if(proceed == true)
		{
			//add a new audio source
			AudioSource source = null;
			if(providedSource != null)
			{
				source = providedSource;
			}
			else
			{
				source = gameObject.AddComponent<AudioSource>();
			}
			AudioClip clip = null;
			
			//try to get the clip from cache if it exists
			if(bundleName == null)
			{
				//explicitly play this clip without the caching
				clip = source.clip;
				TryToPlayClip(source, clip, loop, volume, afterDelay, !loop);
				if(completionCallback != null)
				{
					StartCoroutine(coPlaySoundEffectComplete(clip.length, completionCallback));
				}
			}
			else if(cachedClips.ContainsKey(bundleName + ":" + effectPath) == true && (clip = cachedClips[bundleName + ":" + effectPath] as AudioClip) != null)
			{
				//play the sfx from cache
				TryToPlayClip(source, clip, loop, volume, afterDelay, (!loop && providedSource == null));
				if(completionCallback != null)
				{
					StartCoroutine(coPlaySoundEffectComplete(clip.length, completionCallback));
				}
			}
			else
			{
				//not in cache, go download and cache and then play
				CacheSoundEffect(bundleName, effectPath, delegate(AudioClip cachedClip)
				{
					TryToPlayClip(source, cachedClip, loop, volume, afterDelay, (!loop && providedSource == null));
					if(completionCallback != null)
					{
						StartCoroutine(coPlaySoundEffectComplete(cachedClip.length, completionCallback));
					}
				});
			}
		}
		else if(completionCallback != null)
		{
			// A duplicate loop skipped with replace false still reports completion, immediately.
			completionCallback();
		}
	}

	//play sound without caching
	public void PlaySoundEffect(AudioClip clip, float volume = 1.0f, bool loop = false, float delay = 0f)
	{
		// Unlike the bundle overloads, this one plays nothing while sound is disabled.
		if(null == clip || !IsSoundEnabled())
			return;
		
		AudioSource source = gameObject.AddComponent<AudioSource>();
		
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		
		coPlayAudioSourceAfterDelay(source, delay, true);
	}

    public void PlaySoundEffect(string bundleName, string effectPath, float volume = 1.0f, float afterDelay = 0, bool loop = false, bool replace = true, AudioSource providedSource = null, Action completionCallback = null)
    {
        if (IsSoundEnabled())
        {
            PlaySoundEffectInternal(bundleName, effectPath, volume, afterDelay, loop, replace, providedSource, completionCallback);
        }
        else
        {
            // With sound disabled the effect still runs at volume 0, so loop tracking and
            // completion callbacks behave the same.
            PlaySoundEffectInternal(bundleName, effectPath, 0.0f, afterDelay, loop, replace, providedSource, completionCallback);
        }
    }

    public void PlaySoundEffect(string bundleName, SoundList sound, float volume = 1.0f, float afterDelay = 0, bool loop = false, bool replace = true, AudioSource providedSource = null, Action completionCallback = null)
    {
        PlaySoundEffect(bundleName, GetSoundPath(sound), volume, afterDelay, loop, replace, providedSource, completionCallback);
    }

	public void ForcePlaySoundEffect(string bundleName, string effectPath, float volume = 1.0f, float afterDelay = 0, bool loop = false, bool replace = true, AudioSource providedSource = null, Action completionCallback = null)
	{
		// This overload bypasses the sound-effects setting.
		PlaySoundEffectInternal(bundleName, effectPath, volume, afterDelay, loop, replace, providedSource, completionCallback);
	}
	
	//pause all sound effects
	public void PauseAllSoundEffects()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource source in sources)
		{
			if(source.clip != null && source != musicSource)
			{
				source.Pause();
			}
		}
	}

	public bool IsMusicPlaying()
	{
		return musicSource.isPlaying;
	}
	
	//resume all paused sound effects
	public void ResumeAllSoundEffects()
	{
		if(IsSoundEnabled())
		{
			AudioSource[] sources = gameObject.GetComponents<AudioSource>();
			foreach(AudioSource source in sources)
			{
				// Play restarts any stopped source that still has a clip, not only paused ones.
				if(source.clip != null && source.isPlaying == false && source != musicSource)
				{
					source.Play();
				}
			}
		}
	}
	
	//stop all sound effects
	public void StopAllSoundEffects()
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource source in sources)
		{
			if(source.clip != null && source != musicSource)
			{
				source.Stop();
			}
		}
	}

	//stop a specific sound effect
	public void StopSoundEffect(SoundList soundName)
	{
		StopSoundEffect(soundName.ToString());
	}
	
	//stop a specific sound effect
	public void StopSoundEffect(string soundName)
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource source in sources)
		{
			if(source.clip != null && source.clip.name == soundName)
			{
				source.Stop();
				GameObject.Destroy(source);
			}
		}
	}

	//stop a specific sound effect
	public void StopSoundEffect(AudioClip clip)
	{
		AudioSource[] sources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource source in sources)
		{
			if(source.clip != null && source.clip == clip)
			{
				source.Stop();
				GameObject.Destroy(source);
			}
		}
	}

	public IEnumerator FadeSoundEffect(SoundList soundName, float amount, float length)
	{
		yield return StartCoroutine(FadeSoundEffect(soundName.ToString(), amount, length));
		yield return null;
	}

	public IEnumerator FadeSoundEffect(string soundName, float amount, float length)
	{
		var sources = gameObject.GetComponents<AudioSource>().Where(x=>x!=null && x.clip!=null).ToList();
		var time = 0f;
		var tmpSources = new List<AudioSource>();
        foreach (var source in sources)
        {
            if (source.clip.name == soundName)
            {
                tmpSources.Add(source);
            }
        }

        while (time <= length)
        {
            time += Time.deltaTime;

            // Sources destroyed during the fade, for example by StopSoundEffect, are dropped here.
            tmpSources = tmpSources.Where(x => x != null && x.clip != null).ToList();

            foreach (var source in tmpSources)
            {
                if (source != null && source.clip != null)
                {
                    if (source.clip.name == soundName)
                    {
                        if (!this.IsSoundEnabled())
                        {
                            // Disabled sound forces the fade target to 0.
                            amount = 0;
                        }
                        // Lerps from the current volume, so the approach is faster than linear.
                        // The loop runs until time exceeds length, so the last step has t at or
                        // above 1 and lands exactly on amount. Example: volume 1, amount 0, t 0.5
                        // gives 0.5.
                        source.volume = Mathf.Lerp(source.volume, amount, time / length);
                    }
                }
                else
                {
                    PSLog.LogError("[SoundManager]: Source or clip for soundName[" + soundName + "] was null");
                }
            }

            yield return null;
        }
	}
	
	//stop a specific sound effect
	public void StopLoopingSoundEffect(SoundList sound)
	{
		StopLoopingSoundEffect(sound.ToString());
	}
	
	//stop a specific sound effect
	public void StopLoopingSoundEffect(string effectName)
	{
		//this only stops one of the loops since if there are two playing it will error again
		for(int i = 0; i < loopingSfx.Count; i++)
		{
			AudioSource source = loopingSfx[i];
			if(source != null && source.clip.name == effectName)
			{
				source.Stop();
				loopingSfx.Remove(source);
				GameObject.Destroy(source);
				break;
			}
		}
	}

	//stop all sound effects at all looping positions
	public void StopAllLoopingSoundEffects()
	{
		// Iterating backwards keeps Remove from skipping the next entry.
		for(int i = loopingSfx.Count - 1; i >= 0; i--)
		{
			AudioSource source = loopingSfx[i];
			if(source != null && source != musicSource && source != null)
			{
				source.Stop();
				loopingSfx.Remove(source);
				GameObject.Destroy(source);
			}
		}
	}

	//return if a looping sfx is already currently playing
	public bool IsLoopingSoundEffectAlreadyPlaying(string effectName)
	{
		if (!IsSoundEnabled()) {
			return false;
		}
		
		for(int i = 0; i < loopingSfx.Count; i++)
		{
			if(loopingSfx[i] != null && loopingSfx[i].clip.name == effectName)
			{
				return true;
			}
		}

		return false;
	}

	//---sound work---

	//enable or disable sound effects
	public void ToggleSound()
	{
		if(PlayerPrefs.HasKey("PlayerPrefs_SoundEffectsOn") == true)
		{
			int sfxOn = PlayerPrefs.GetInt("PlayerPrefs_SoundEffectsOn");
            if (Convert.ToBoolean(sfxOn) == true)
            {
				StopAllLoopingSoundEffects();
				soundEffectsEnabled = false;
				PlayerPrefs.SetInt("PlayerPrefs_SoundEffectsOn", 0);
			}
			else
			{
				soundEffectsEnabled = true;
				PlayerPrefs.SetInt("PlayerPrefs_SoundEffectsOn", 1);
			}
		}
		else
		{
			StopAllLoopingSoundEffects();
			soundEffectsEnabled = false;
			PlayerPrefs.SetInt("PlayerPrefs_SoundEffectsOn", 0);
		}
		PlayerPrefs.Save();
	}

	//pauses sound in case our window loses focus
	public void PauseEverything()
	{
		PauseAllSoundEffects();
		PauseMusic();
	}
	
	//restarts sound in case our window resumes
	public void ResumeEverything()
	{
		ResumeAllSoundEffects();
		ResumeMusic();
	}

    public void OnDeviceVolumeChanged(string volume)
    {
        PSLog.Log(this, "Device Volume Changed: " + volume);
        // float.Parse throws on text it cannot parse.
        this.deviceVolume = float.Parse(volume);
    }

    public float GetMusicLength() {
	
	// Returns 0 when no music clip is set.
	if(musicSource != null && musicSource.clip != null) {
		return musicSource.clip.length;
	}
	return 0f;

    }
}
