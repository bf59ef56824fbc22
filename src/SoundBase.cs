using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound base class.
/// </summary>
public class SoundBase : MonoBehaviour
{
	/// <summary>
	/// Prefab names built from m_categoryConvention are looked up under this Resources folder.
	/// </summary>
	private const string AUDIO_PREFAB_PATH = "Audio/Prefab/";

	/// <summary>
	/// Set in Awake; SoundManager reads it right after AddComponent, which relies on Awake running
	/// during AddComponent.
	/// </summary>
	private static SoundBase	s_soundSystem = null;
	
	/// <summary>
	/// The sound type.
	/// </summary>
	public enum SoundType
	{
		BGM,
		PLAYER,
		ENVIRONMENT,
		SFX
	}
	
	/// <summary>
	/// The sound play mode.
	/// </summary>
	public enum SoundPlayMode
	{
		BGM,
		ONESHOT,
		LOOP
	}

	/// <summary>
	/// Instance of the sound base.
	/// </summary>
	/// <value>The instance.</value>
	public static SoundBase Instance 
	{
		get { return s_soundSystem; }
	}

	private GameObject			m_bgm;
	private bool				m_bIsInitialized;
	private GameObject[]		m_audioPrefabs;
	//--Strings--
	private string[]			m_categoryConvention	=			{
		"bg{0:d3}",
		"ch{0:d3}",
		"en{0:d3}",
		"se{0:d3}"
	};
	//--Lists--
	private List<GameObject>	m_soundObjectList 		= 		new List<GameObject>();
	//--Float--
	private const float			BGM_INITIAL_VOLUME			= 0.5f;
	private const float			SFX_INITIAL_VOLUME			= 0.9f;
	public const float			BGM_MAX_VOLUME				= 0.6f;

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake()
	{
		s_soundSystem = this;
	}
	
	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	void OnApplicationQuit()
	{
		// Runs on quit; m_audioPrefabs is null if InitializePrefabs never ran, and is then skipped.
		for (int i = 0; i < m_soundObjectList.Count; ++i) {
			Destroy(m_soundObjectList[i]);
			m_soundObjectList[i] = null;
		}
		
		if (m_audioPrefabs != null) {
			for (int i = 0; i < m_audioPrefabs.Length; ++i) {
				m_audioPrefabs[i] = null;
			}
		}
		
		m_soundObjectList.Clear();
		m_soundObjectList = null;

		m_audioPrefabs = null;
		
		if (m_bgm != null) {
			Destroy(m_bgm);
			m_bgm = null;
		}
	}

	/// <summary>
	/// Converts SoundFile information to audio prefab file name string
	/// </summary>
	/// <returns>.prefab file name</returns>
	/// <param name="soundID">Sound ID</param>
	private string _SoundIdToPrefabName(SoundFile soundID)
	{
		// SoundType indexes m_categoryConvention, so it must be 0 to 3 in SoundType order; type
		// SFX, index 10 gives "se010".
		return String.Format(m_categoryConvention[soundID.SoundType], soundID.SoundIndex);
	}

	/// <summary>
	/// Loads the prefab.
	/// </summary>
	/// <returns>The prefab.</returns>
	/// <param name="prefabName">Prefab name.</param>
	private GameObject _LoadPrefab(string prefabName)
	{
		// Loads twice; a missing prefab is logged and kept as a null slot, not a failure.
		if (Resources.Load(AUDIO_PREFAB_PATH + prefabName) as GameObject != null) {
			return Resources.Load(AUDIO_PREFAB_PATH + prefabName) as GameObject;
		}
		else {
			Debug.LogError("Audio prefab with the name of " + prefabName + " doesn't exists.");
			return null;
		}
	}

	/// <summary>
	/// Initializes the prefabs.
	/// </summary>
	/// <param name="soundArray">Sound array.</param>
	public void InitializePrefabs(SoundFile[] soundArray)
	{
		// Slots line up one to one with the sound array, so the GameSoundName value is the prefab
		// index.
		m_audioPrefabs = new GameObject[soundArray.Length]; // Game size
		
		for (int i = 0; i < soundArray.Length; ++i) {				// Add until the end of the array
			string currPrefabName = _SoundIdToPrefabName(soundArray[i]);
			m_audioPrefabs[i] = _LoadPrefab(currPrefabName);		// Load prefab
		}
		
		// Set even when some prefabs failed to load; those slots stay null.
		m_bIsInitialized = true;
	}
	
	/// <summary>
	/// Creates an sound object.
	/// </summary>
	/// <returns>The sound object.</returns>
	/// <param name="audioPrefabIndex">Audio prefab index.</param>
	/// <param name="playType">Play type.</param>
	/// <param name="timeToStart">Time to start.</param>
	public InGameSoundObject CreateSoundObject(int audioPrefabIndex, SoundPlayMode playType, float timeToStart)
	{
		if (m_audioPrefabs == null) {
			return null;			// Jump out if the array has not been initialized yet
		}
		
		// The index is not range-checked, so an out-of-range index throws here.
		GameObject currAudioPrefab = m_audioPrefabs[audioPrefabIndex];
		
		if (currAudioPrefab != null) {				// Check whether the prefab has been loaded
			GameObject soundObject = Instantiate(currAudioPrefab) as GameObject;
			
			// Initial volume follows the SFX toggle, so sounds created while muted start silent.
			if (soundObject.GetComponent<AudioSource>() != null) {		// Set volume to be zero in case sound is toggled off
				if (SoundManager.Instance.ToggleSFX) {
					soundObject.GetComponent<AudioSource>().volume = SFX_INITIAL_VOLUME;
				}
				else {
					soundObject.GetComponent<AudioSource>().volume = 0.0f;
				}
			}
			
			soundObject.AddComponent<InGameSoundObject>().InitSoundObject(currAudioPrefab, playType, timeToStart);	// Adds the IngameSoundObject script and initialize it
			// Tracked so pause, resume, toggle and clear reach every live sound object.
			m_soundObjectList.Add(soundObject);											// and adds it to the list
			return soundObject.GetComponent<InGameSoundObject>();
		}
		else {
			Debug.LogWarning("Audio prefab does not exist, you may have inputted the wrong index in GameSoundManager script");
			return null;
		}
	}
	
	/// <summary>
	/// Creates the BGM object.
	/// </summary>
	/// <returns>The BGM object.</returns>
	/// <param name="audioPrefabIndex">Audio prefab index.</param>
	/// <param name="playType">Play type.</param>
	/// <param name="timeToStart">Time to start.</param>
	public GameObject CreateBgmObject(int audioPrefabIndex, SoundPlayMode playType, float timeToStart, bool isLooping)	// Same thing as the method above
	{
		// There is no null check on m_audioPrefabs here, unlike CreateSoundObject.
		GameObject currAudioPrefab = m_audioPrefabs[audioPrefabIndex];
		
		if (currAudioPrefab != null) {
			// Only one BGM exists at a time; the old one is destroyed at once, with no fade.
			if (m_bgm != null) {
				Destroy(m_bgm);
				m_bgm = null;
			}
			
			m_bgm = Instantiate(currAudioPrefab) as GameObject;
			
			if (m_bgm.GetComponent<AudioSource>() != null) {
				if (SoundManager.Instance.ToggleBGM) {
					m_bgm.GetComponent<AudioSource>().volume = BGM_INITIAL_VOLUME;
				}
				else {
					m_bgm.GetComponent<AudioSource>().volume = 0.0f;
				}
			}
			
			// The loop flag must be set before InitSoundObject, which puts the object into READY.
			m_bgm.AddComponent<InGameSoundObject>().BGMIsLoop = isLooping;
			m_bgm.GetComponent<InGameSoundObject>().InitSoundObject(currAudioPrefab, playType, timeToStart);
		}
		else {
			Debug.LogWarning("Audio prefab does not exist");
		}
		
		// Returns the previous BGM, or null, when the prefab is missing, since m_bgm is not
		// cleared in that branch.
		return m_bgm;
	}
	
	/// <summary>
	/// Stops the BGM.
	/// </summary>
	public void StopBGM()
	{
		if (m_bgm != null) {
			m_bgm.GetComponent<InGameSoundObject>().StopSound();
		}
		else {
			// Stopping starts a fade; the object is destroyed later by InGameSoundObject, not
			// here.
			Debug.LogWarning("There's currently no BGM playing");
		}
	}
	
	/// <summary>
	/// Pauses the BGM.
	/// </summary>
	public void PauseBGM()
	{
		if (m_bgm != null) {
			m_bgm.GetComponent<InGameSoundObject>().PauseSound();
		}
	}
	
	/// <summary>
	/// Resumes the BGM.
	/// </summary>
	public void ResumeBGM()
	{
		if (m_bgm != null) {
			m_bgm.GetComponent<InGameSoundObject>().ResumeSound();
		}
	}

	/// <summary>
	/// Pauses all sounds.
	/// </summary>
	public void PauseAllSounds()
	{
		// Throws if any listed object was destroyed outside DestroySoundObject, since it stays in
		// the list.
		foreach (GameObject obj in m_soundObjectList) {
			obj.GetComponent<InGameSoundObject>().PauseSound();
		}
		
		PauseBGM();
	}
	
	/// <summary>
	/// Resumes all sounds
	/// </summary>
	public void ResumeAllSounds()
	{
		foreach (GameObject obj in m_soundObjectList) {
			obj.GetComponent<InGameSoundObject>().ResumeSound();
		}
		
		ResumeBGM();
	}
	
	/// <summary>
	/// Toggles the BGM
	/// </summary>
	/// <param name="state">State</param>
	public void ToggleBGM(bool state)
	{
		if (m_bgm != null) {
			if (state) {
				m_bgm.GetComponent<AudioSource>().volume = BGM_MAX_VOLUME;
			}
			else {
				m_bgm.GetComponent<AudioSource>().volume = 0.0f;
			}
		}
		
		// Pause then resume clears m_hasPlayed, so the BGM calls Play again on the next update,
		// which starts it if it was created while muted.
		SoundManager.Instance.PauseBGM();
		SoundManager.Instance.ResumeBGM();
	}
	
	/// <summary>
	/// Toggles the SFX
	/// </summary>
	/// <param name="state">State</param>
	public void ToggleSoundEffects(bool state)
	{
		foreach (GameObject obj in m_soundObjectList) {
			if (state) {
				obj.GetComponent<AudioSource>().volume = SFX_INITIAL_VOLUME;
			}
			else {
				obj.GetComponent<AudioSource>().volume = 0.0f;
			}
		}
	}

	/// <summary>
	/// Clears the sound objects.
	/// </summary>
	public void ClearAllSounds()
	{
		foreach (GameObject obj in m_soundObjectList) {
			Destroy(obj);
		}
		
		// Only effects are cleared; the BGM lives in m_bgm and is untouched.
		m_soundObjectList.Clear();
	}
	
	/// <summary>
	/// Destroies the sound object.
	/// </summary>
	/// <param name="soundObjectToDestroy">Sound object to destroy.</param>
	public void DestroySoundObject(GameObject soundObjectToDestroy)
	{
		// Removes the object from the list before destroying it, so the list never holds a
		// destroyed object from this path.
		m_soundObjectList.Remove(soundObjectToDestroy);
		Destroy(soundObjectToDestroy);
		soundObjectToDestroy = null;
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="SoundBase"/> is initialized.
	/// </summary>
	/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
	public bool IsInitialized
	{
		get { return m_bIsInitialized; }
	}

	/// <summary>
	/// Gets the BGM game object.
	/// </summary>
	/// <value>The BGM game object.</value>
	public GameObject BGMGameObject
	{
		get { return m_bgm; }
	}
}
