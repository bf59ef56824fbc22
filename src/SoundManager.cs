using UnityEngine;

/// <summary>
/// Sound manager.
/// </summary>
public class SoundManager : Manager
{
	/// <summary>
	/// The names of the game's sounds.
	/// </summary>
	public enum GameSoundName
	{
		/// <summary>
		/// Each value is both the index into m_soundArray and the loaded prefab index, so order
		/// must match the array.
		/// </summary>
		MenuLoop = 0,
		Bgm,
		ButtonPop,
		Hamster_Shift,
		Curtain_Open,
		Curtain_Close,
		Countdown_Four,
		Results,
		High_Score,
	}
	
	/// <summary>
	/// Starts true, so the first PlayBGM records its sound as both the previous and current BGM.
	/// </summary>
	private bool		m_firstBGMPlay = true;
	/// <summary>
	/// Slot order is tied to GameSoundName, so inserting a slot shifts every later sound.
	/// </summary>
	private SoundFile[]	m_soundArray =  {		// Update the enum GameSoundName whenever adding or removing a member from the array
		new SoundFile((int)SoundBase.SoundType.BGM, 1),
		new SoundFile((int)SoundBase.SoundType.BGM, 2),
		new SoundFile((int)SoundBase.SoundType.SFX, 1),
		new SoundFile((int)SoundBase.SoundType.PLAYER, 1),
		new SoundFile((int)SoundBase.SoundType.SFX, 10),
		new SoundFile((int)SoundBase.SoundType.SFX, 11),
		new SoundFile((int)SoundBase.SoundType.SFX, 20),
		new SoundFile((int)SoundBase.SoundType.SFX, 21),
		new SoundFile((int)SoundBase.SoundType.SFX, 22),
	};

	private bool		m_toggleBGM					= 		true;
	private bool		m_toggleSoundEffects		=		true;
	private static SoundManager s_soundManager = null;
	/// <summary>
	/// Starts on a non-BGM value until the first PlayBGM call.
	/// </summary>
	private GameSoundName	m_prevBGM			=		GameSoundName.ButtonPop;
	private GameSoundName	m_curBGM			=		GameSoundName.ButtonPop;

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake()
	{
		s_soundManager = this;
	}

	/// <summary>
	/// Instance of the sound manager.
	/// </summary>
	/// <value>The instance.</value>
	public static SoundManager Instance 
	{
		get { return s_soundManager; }
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize()
	{
		// AddComponent runs Awake at once, so SoundBase.Instance is set by the next line.
		GameObject soundBase = new GameObject ("SoundBase");
		soundBase.AddComponent<SoundBase>();
		
		if (SoundBase.Instance != null)	{
			SoundBase.Instance.InitializePrefabs(m_soundArray);
		}
	}

	/// <summary>
	/// Determines if this instance has initialized.
	/// </summary>
	/// <returns><c>true</c> if this instance has initialized; otherwise, <c>false</c>.</returns>
	public override bool HasInitialized()
	{
		// Throws if Initialize has not run yet, since SoundBase.Instance is still null.
		return SoundBase.Instance.IsInitialized;
	}
	
	/// <summary>
	/// Plays the loop sound.
	/// </summary>
	/// <returns>The loop sound.</returns>
	/// <param name="soundName">Sound name.</param>
	/// <param name="timeToStart">Time to start.</param>
	public InGameSoundObject PlayLoopSound(GameSoundName soundName, float timeToStart = 0)
	{
		SoundFile soundFile = SoundNameToSoundFile(soundName);
		
		// BGM-type sounds are refused here, so they only go through PlayBGM and its single slot.
		if (soundFile.SoundType != (int)SoundBase.SoundType.BGM) {
			return SoundBase.Instance.CreateSoundObject((int)soundName, SoundBase.SoundPlayMode.LOOP, timeToStart);
		}
		else {
			Debug.LogWarning("Playing a BGM using PlaySound function is not allowed");
			return null;
		}
	}

	/// <summary>
	/// Plays the sound once.
	/// </summary>
	/// <returns>The sound once.</returns>
	/// <param name="soundName">Sound name.</param>
	/// <param name="timeToStart">Time to start.</param>
	public InGameSoundObject PlaySoundOnce(GameSoundName soundName, float timeToStart = 0)
	{
		SoundFile soundFile = SoundNameToSoundFile(soundName);
		
		if (soundFile.SoundType != (int)SoundBase.SoundType.BGM) {
			return SoundBase.Instance.CreateSoundObject((int)soundName, SoundBase.SoundPlayMode.ONESHOT, timeToStart);
		}
		else {
			Debug.LogWarning("Playing a BGM using PlaySound function is not allowed");
			return null;
		}
	}
	
	/// <summary>
	/// Plays the BGM.
	/// </summary>
	/// <returns>The BGM.</returns>
	/// <param name="soundName">Sound name.</param>
	/// <param name="timeToStart">Time to start.</param>
	public GameObject PlayBGM(GameSoundName soundName, float timeToStart = 0, bool isLooping = true)
	{
		if (m_firstBGMPlay) {
			m_prevBGM = soundName;
			m_curBGM = soundName;
			m_firstBGMPlay = false;
		}
		else {
			// The history is updated even when the sound turns out not to be BGM and nothing
			// plays.
			m_prevBGM = m_curBGM;
			m_curBGM  = soundName;
		}
		
		GameObject BGM = null;
		SoundFile soundFile = SoundNameToSoundFile(soundName);
		
		if (soundFile.SoundType == (int)SoundBase.SoundType.BGM) {
			BGM = SoundBase.Instance.CreateBgmObject((int)soundName, SoundBase.SoundPlayMode.BGM, timeToStart, isLooping);
		}
		else {
			Debug.LogWarning("You can only play BGM using PlayBGM function");
		}
		
		return BGM;
	}
	
	/// <summary>
	/// Pauses the BGM.
	/// </summary>
	public void PauseBGM()
	{
		SoundBase.Instance.PauseBGM();
	}
	
	/// <summary>
	/// Resumes the BGM.
	/// </summary>
	public void ResumeBGM()
	{
		SoundBase.Instance.ResumeBGM();
	}
	
	/// <summary>
	/// Stops the BGM.
	/// </summary>
	public void StopBGM()
	{
		SoundBase.Instance.StopBGM();
	}

	/// <summary>
	/// Pauses all sounds.
	/// </summary>
	public void PauseAllSounds()
	{
		SoundBase.Instance.PauseAllSounds();
	}

	/// <summary>
	/// Resumes all sounds.
	/// </summary>
	public void ResumeAllSounds()
	{
		SoundBase.Instance.ResumeAllSounds();
	}

	/// <summary>
	/// Clears all sounds.
	/// </summary>
	public void ClearAllSounds()
	{
		SoundBase.Instance.ClearAllSounds();
	}

	/// <summary>
	/// Toggles the BGM on off.
	/// </summary>
	/// <param name="toggle">If set to <c>true</c> toggle.</param>
	public void ToggleBGMOnOff(bool toggle)
	{
		m_toggleBGM = toggle;
		// The flag is stored before SoundBase reads it back through ToggleBGM during the pause and
		// resume.
		SoundBase.Instance.ToggleBGM(m_toggleBGM);
	}
	
	/// <summary>
	/// Toggles the SF xs on off.
	/// </summary>
	/// <param name="toggle">If set to <c>true</c> toggle.</param>
	public void ToggleSFXOnOff(bool toggle)
	{
		m_toggleSoundEffects = toggle;
		SoundBase.Instance.ToggleSoundEffects(m_toggleSoundEffects);
	}

	/// <summary>
	/// Converts the sound name to its sound file.
	/// </summary>
	/// <returns>The sound file.</returns>
	/// <param name="soundName">Sound name.</param>
	public SoundFile SoundNameToSoundFile(GameSoundName soundName)
	{
		// The cast index is not range-checked; a value past the array end throws.
		return m_soundArray[(int)soundName];
	}

	/// <summary>
	/// Gets or sets the prev BG.
	/// </summary>
	/// <value>The prev BG.</value>
	public GameSoundName PrevBGM
	{
		get { return m_prevBGM; }
		set { m_prevBGM = value; }
	}

	/// <summary>
	/// Gets or sets the current BG.
	/// </summary>
	/// <value>The current BG.</value>
	public GameSoundName CurBGM
	{
		get { return m_curBGM; }
		set { m_curBGM = value; }
	}

	/// <summary>
	/// Gets a value indicating whether BGM is toggled.
	/// </summary>
	/// <value><c>true</c> if toggle BGM; otherwise, <c>false</c>.</value>
	public bool ToggleBGM
	{
		get { return m_toggleBGM; }
	}
	
	/// <summary>
	/// Gets a value indicating whether SFX is toggled.
	/// </summary>
	/// <value><c>true</c> if toggle SFX; otherwise, <c>false</c>.</value>
	public bool ToggleSFX
	{
		get { return m_toggleSoundEffects; }
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="SoundManager"/> is initialized.
	/// </summary>
	/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
	public bool IsInitialized
	{
		get { return SoundBase.Instance.IsInitialized; }
	}
	
	/// <summary>
	/// Gets the BGM game object.
	/// </summary>
	/// <value>The BGM game object.</value>
	public GameObject BGMGameObject
	{
		get { return SoundBase.Instance.BGMGameObject; }
	}
}
