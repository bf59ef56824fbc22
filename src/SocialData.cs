using UnityEngine;

/// <summary>
/// Social data.
/// </summary>
public class SocialData	// Keep data outside of the classes that use them, 
{						//						and just structure relevant functions.
	/// <summary>
	/// The leaderboards.
	/// </summary>
	public enum Leaderboard
	{
		Survival,
	}

	/// <summary>
	/// The achievements.
	/// </summary>
	public enum Achievement
	{
		Yay,
		Hurray,
		Huzzah,
		Awesome,
		Excellent,
		ICanCount,
		TCS,
		IDidIt,
		Slot,
	}

	/// <summary>
	/// To key.
	/// </summary>
	/// <returns>The key.</returns>
	/// <param name="data">Data.</param>
	public static string ToKey(Leaderboard data)
	{
		switch (data) {
		case Leaderboard.Survival:
			// Returns the name of a key, not the platform ID itself.
			return "LEADERBOARD_SURVIVAL_ID";
		}
		
		// Reached only for enum values without a case, which gives a null key.
		return null;
	}

	/// <summary>
	/// To key.
	/// </summary>
	/// <returns>The key.</returns>
	/// <param name="data">Data.</param>
	public static string ToKey(Achievement data)
	{
		switch (data) {
		case Achievement.Yay:
			return "ACHIEVEMENT_YAY_ID";
		case Achievement.Hurray:
			return "ACHIEVEMENT_HURRAY_ID";
		case Achievement.Huzzah:
			return "ACHIEVEMENT_HUZZAH_ID";
		case Achievement.Awesome:
			return "ACHIEVEMENT_AWESOME_ID";
		case Achievement.Excellent:
			return "ACHIEVEMENT_EXCELLENT_ID";
		case Achievement.ICanCount:
			return "ACHIEVEMENT_ICANCOUNT_ID";
		case Achievement.TCS:
			return "ACHIEVEMENT_TCS_ID";
		case Achievement.IDidIt:
			return "ACHIEVEMENT_IDIDIT_ID";
		case Achievement.Slot:
			return "ACHIEVEMENT_SLOT_ID";
		}
		
		return null;
	}

	/// <summary>
	/// From key.
	/// </summary>
	/// <returns>The name of the leaderboard or achievement.</returns>
	/// <param name="key">Key.</param>
	public static string FromKey(string key)
	{
		foreach (Leaderboard data in System.Enum.GetValues(typeof(Leaderboard))) {
			string k = ToKey(data);
			
			// k.Equals throws if ToKey returns null, so every enum member needs a case.
			if (k.Equals(key)) {
				return data.ToString();
			}
		}
		
		foreach (Achievement data in System.Enum.GetValues(typeof(Achievement))) {
			string k = ToKey(data);
			
			if (k.Equals(key)) {
				return data.ToString();
			}
		}
		
		// Null means the key matches no leaderboard or achievement.
		return null;
	}
}
