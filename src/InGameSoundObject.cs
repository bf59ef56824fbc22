using UnityEngine;

/// <summary>
/// In game sound object class.
/// </summary>
/// <example>
/// Usage:
/// 	==> {void}		_MyGameObject.GetComponent<InGameSoundObject>().PauseSound		// Pause whatever sound is being played by a game object
/// 	==> {void}		_MyGameObject.GetComponent<InGameSoundObject>().ResumeSound		// To resume playing a sound that has been paused
/// 	==> {void}		_MyGameObject.GetComponent<InGameSoundObject>().StopSound		// Stop the currently playing sound, and destroys the sound object gameobject.
/// </example>
/// <see cref="Manager"/>
/// <see cref="SoundBase"/>
/// <see cref="SoundManager"/>
/// <see cref="http://docs.unity3d.com/ScriptReference/AudioClip.html"/>
public class InGameSoundObject : MonoBehaviour
{
	/// <summary>
	/// Fades are counted down with Time.deltaTime, so they track real frame time.
	/// </summary>
	private const float			SOUND_FADE_IN_TIME = 0.5f;
	private const float			SOUND_FADE_OUT_TIME = 0.5f;
	private const float			LOOP_SOUND_FADE_OUT_TIME = 0.5f;
	
	/// <summary>
	/// The STATE for sound object status.
	/// </summary>
	public enum STATE
	{
		INSTANTIATING,
		READY
	}
	
	private SoundBase.SoundPlayMode			m_playType;
	private AudioSource						m_audioSource;
	private STATE							m_state;
	//--Booleans--
	private bool							m_hasPlayed;
	private bool							m_hasStopped;
	private bool							m_isPaused;
	private bool							m_bgmIsLooping;
	//--Clip length-----
	private float							m_clipLength;
	private float							m_fadeOutTime;
	private float							m_fadeInTime;
	private float							m_initialVolume;

	/// <summary>
	/// Raises the update event. Update is called every frame, if the GameObject is enabled.
	/// </summary>
	void Update ()
	{
		//////////////////////////
		//  Check sound status  //
		//////////////////////////
		if (m_state == STATE.READY) {
			// Nothing plays until InitSoundObject has set READY, which needs an AudioSource on the
			// object.
			switch (m_playType) {		// Check for the sound mode selected.
			case SoundBase.SoundPlayMode.ONESHOT:
				_ProcessOneShotSound();
				break;
			case SoundBase.SoundPlayMode.BGM:
				_ProcessBGM();
				break;
			case SoundBase.SoundPlayMode.LOOP:
				_ProcessLoopSound();
				break;
			}
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		m_audioSource = null;
	}
	
	/////////////////////////////
	//  Process Sound  //
	/////////////////////////////
	
	/// <summary>
	/// To process one shot type sounds.
	/// </summary>
	private void _ProcessOneShotSound()		// Sounds that play once
	{
		if (m_audioSource != null) {
			
			//////////////////////////////////////////
			//  If the sound has not been paused    //
			//////////////////////////////////////////
			if (!m_isPaused) {
				
				///////////////////////////////////////////////////////////////
				//  If the sound has not been played and if sound is toggled //
				///////////////////////////////////////////////////////////////
				if (!m_hasPlayed) {
					if (SoundManager.Instance.ToggleSFX) {
						m_audioSource.Play();
					}
					// Marked as played even when SFX is off, so a muted one-shot still counts down
					// and destroys itself.
					m_hasPlayed = true;
				}
				
				/////////////////////////
				//  If sound is done   //
				/////////////////////////
				else {
					if (m_clipLength > 0) {
						// Counts down from the clip length minus nothing; a start offset does not
						// shorten the wait.
						m_clipLength -= Time.deltaTime;
					}
					else {
						SoundBase.Instance.DestroySoundObject(gameObject);
					}
				}
			}
			///////////////////////////////
			//  If the sound is paused   //
			///////////////////////////////
			else {
				m_audioSource.Pause();
				// Clearing m_hasPlayed while paused makes the sound call Play again on resume.
				m_hasPlayed = false;
			}
		}
	}

	private void _ProcessLoopSound()		// Sounds that loop
	{
		if (m_audioSource != null) {
			
			//////////////////////////////////////////
			//  If the sound has not been paused    //
			//////////////////////////////////////////
			if (!m_isPaused) {
				
				///////////////////////////////////////////////////////////////
				//  If the sound has not been played and if sound is toggled //
				///////////////////////////////////////////////////////////////
				if (!m_audioSource.isPlaying && !m_hasStopped) {
					// A loop plays once per resume; m_hasPlayed stops Play being called on every
					// frame.
					if (!m_hasPlayed) {
						if (SoundManager.Instance.ToggleSFX) {
							m_audioSource.Play();
						}
						m_audioSource.loop = true;
						m_hasPlayed = true;
					}
				}
				else if (m_hasStopped) {
					_DecreaseVolume();
				}
			}
			///////////////////////////////
			//  If the sound is paused   //
			///////////////////////////////
			else {
				m_audioSource.Pause();
				m_hasPlayed = false;
			}
		}
	}
	
	/// <summary>
	/// To process the BGM of the game
	/// </summary>
	private void _ProcessBGM()		// BGM
	{
		if (m_audioSource != null) {
			
			//////////////////////////////////////////
			//  If the sound has not been paused    //
			//////////////////////////////////////////
			if (!m_isPaused) {
				
				///////////////////////////////////////////////////////////////
				//  If the sound has not been played and if sound is toggled //
				///////////////////////////////////////////////////////////////
				if (!m_audioSource.isPlaying && !m_hasStopped) {
					if (!m_hasPlayed) {
						if (SoundManager.Instance.ToggleBGM) {
							m_audioSource.Play();
						}
						if (m_bgmIsLooping) {
							m_audioSource.loop = true;
						}
						m_hasPlayed = true;
					}
				}
				else {
					// With BGM off, no fade happens, so a stopped BGM is never destroyed while
					// muted.
					if (SoundManager.Instance.ToggleBGM) {
						if (m_hasStopped) {
							_DecreaseVolume();
						}
						else {
							_IncreaseVolume();
						}
					}
				}
			}
			///////////////////////////////
			//  If the sound is paused   //
			///////////////////////////////
			else {
				m_audioSource.Pause();
				m_hasPlayed = false;
			}
		}
	}

	/// <summary>
	/// Decrease the sound's volume
	/// </summary>
	private void _DecreaseVolume()	// For fading out BGM
	{
		if (m_fadeOutTime > 0)	{
			m_fadeOutTime -= Time.deltaTime;
			// Volume falls linearly against the 0.5 s that StopSound sets, so a fade starting at 0.6
			// reaches 0 as the object is destroyed.
			m_audioSource.volume = m_initialVolume * (m_fadeOutTime / SOUND_FADE_OUT_TIME);
		}
		else {
			m_fadeOutTime = 0.0f;
			SoundBase.Instance.DestroySoundObject(gameObject);
		}
	}
	
	/// <summary>
	/// Increase the sound's volume
	/// </summary>
	private void _IncreaseVolume()	// For fading in BGM
	{
		if (m_fadeInTime > 0) {
			m_fadeInTime -= Time.deltaTime;
			// With initial 0.5 and max 0.6, at 0.25 s left this gives 0.5 + 0.5 × (0.6 − 0.5) =
			// 0.55.
			m_audioSource.volume = m_initialVolume + (m_initialVolume * ((SoundBase.BGM_MAX_VOLUME - (m_fadeInTime / SOUND_FADE_IN_TIME))));
		}
		else {
			m_fadeInTime = 0.0f;
			// At the end of the fade, volume snaps to BGM_MAX_VOLUME whatever the start volume
			// was.
			m_audioSource.volume = SoundBase.BGM_MAX_VOLUME;
		}
	}
	
	/////////////////////////////
	//  Interface   //
	/////////////////////////////
	
	/// <summary>
	/// This sound object's initialization
	/// </summary>
	public void InitSoundObject(GameObject audioPrefab, SoundBase.SoundPlayMode playType, float timeToStart)
	{
		m_playType = playType;
		
		if (gameObject.GetComponent<AudioSource>() != null) {
			m_audioSource = gameObject.GetComponent<AudioSource>();
			if (m_audioSource != null) {
				// Assumes the prefab's AudioSource has a clip; a missing clip throws here.
				m_clipLength = m_audioSource.clip.length;		// Set the length of the clip
				m_audioSource.time = timeToStart;				// Start the sound at the x number of seconds
				m_initialVolume = m_audioSource.volume;			// Get the volume
				
				m_fadeInTime = SOUND_FADE_IN_TIME;				// Fade-in at first
				
				m_audioSource.playOnAwake = false;				// Prevent wrong play on awake
				// playOnAwake may already have started the sound on Instantiate; stopping here
				// lets Update decide when it plays.
				m_audioSource.Stop();							// Stop the sound in case it's playing (for some reason)
			}
			
			// Reparenting under SoundBase keeps all sound objects in one place in the scene tree.
			transform.parent = SoundBase.Instance.transform;
			
			m_state = STATE.READY;
		}
		else {
			Debug.LogError("No audio source found in prefab");
		}
	}
	
	/// <summary>
	/// Pauses the sound
	/// </summary>
	public void PauseSound()
	{
		if (!m_isPaused) {
			m_isPaused = true;
		}
	}
	
	/// <summary>
	/// Resumes the sound
	/// </summary>
	public void ResumeSound()
	{
		if (m_isPaused) {
			m_isPaused = false;
			// Clearing m_hasPlayed lets the next Update call Play again.
			m_hasPlayed = false;
		}
	}
	
	/// <summary>
	/// Stops the sound
	/// </summary>
	public void StopSound()
	{
		if (!m_hasStopped) {
			m_hasStopped = true;
			
			if (m_playType == SoundBase.SoundPlayMode.LOOP) {
				// Both branches set 0.5 s, so every play mode gets the same fade-out time.
				m_fadeOutTime = LOOP_SOUND_FADE_OUT_TIME;
			}
			else {
				m_fadeOutTime = SOUND_FADE_OUT_TIME;
			}
			
			// The fade starts from the current volume, so muting then stopping fades from zero.
			m_initialVolume = m_audioSource.volume;
		}
	}
	
	/// <summary>
	/// Forces the sound stop.
	/// </summary>
	public void ForceStopSound()
	{
		SoundBase.Instance.DestroySoundObject(gameObject);
	}

	/// <summary>
	/// Sets a value indicating whether this <see cref="InGameSoundObject"/> BGM is loop.
	/// </summary>
	/// <value><c>true</c> if BGM is loop; otherwise, <c>false</c>.</value>
	public bool BGMIsLoop
	{
		set { m_bgmIsLooping = value; }
	}
}
