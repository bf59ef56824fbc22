using UnityEngine;

/// <summary>
/// Sound file class.
/// </summary>
public class SoundFile
{
	/// <summary>
	/// Becomes the number in the prefab name, written as three digits.
	/// </summary>
	private int		m_soundIndex;		// the index of the sound from the array of sounds of the same TYPE
	/// <summary>
	/// Index into SoundBase's name-format array; must be a SoundBase.SoundType value.
	/// </summary>
	private int		m_soundTypeID;	// sound type's ID
	
	/// <summary>
	/// Initializes a new instance of the <see cref="SoundFile"/> class.
	/// </summary>
	/// <param name="soundType">Sound type.</param>
	/// <param name="soundIndex">Sound index.</param>
	public SoundFile(int soundType, int soundIndex)
	{
		m_soundTypeID = soundType;
		m_soundIndex = soundIndex;
	}

	/// <summary>
	/// Gets the type of the sound.
	/// </summary>
	/// <value>The type of the sound.</value>
	public int SoundType
	{
		get { return m_soundTypeID; }
	}
	
	/// <summary>
	/// Gets the index of the sound.
	/// </summary>
	/// <value>The index of the sound.</value>
	public int SoundIndex
	{
		get { return m_soundIndex; }
	}
}
