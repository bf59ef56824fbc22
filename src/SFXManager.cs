/// <summary>
/// Service for the sound effects listed in SFXID, which holds none yet.
/// </summary>
public class SFXManager : Manager
{
}
