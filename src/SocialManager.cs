using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

/// <summary>
/// Social manager, game-wide access through attaching it to
/// an empty game object in the scene, and modifying the
/// main Game Manager to set them up as referenced objects.
/// </summary>
/// <example>
/// Usage:
/// 	SocialManager.Instance. ...

/// From the documentation of Unity Social and Google Play Games:
/// The only networks with which the Social class can communicate are GameCenter and Google Play Games.
/// In the absence of a common cross-platform API, each provider has a separate API implementation into Unity.
/// For Apple, Social maps to GameCenter.
/// For Android, Social depends and communicates with Google Play Games.
/// Obtaining a ILocalUser, loading friends, uploading achievements and setting high scores is mapped directly.

/// ======== REFERENCES ========
/// https://docs.unity3d.com/ScriptReference/Social.html
/// https://developers.google.com/games/services/unity/

/// Class specific description:
/// Controls the game's local user (usually our user).
/// Contains footprints of all social features:
/// 	Authentication (notably, how to call Google Play Games socials through Unity)
/// 	Reporting achievements and scores
/// 	Revealing achievements
/// 	Showing portals for the leaderboards and achievements
/// </example>
public class SocialManager : Manager
{
	private static SocialManager			s_instance = null;
	/// <summary>
	/// Set once authentication has been started, whether or not sign-in succeeds.
	/// </summary>
	bool									m_hasInitialized;	// Determines whether initialization has ran properly.

	/// <summary>
	/// Instance of the Social Manager.
	/// </summary>
	/// <value>The instance.</value>
	public static SocialManager Instance 
	{
		get {
			return s_instance;
		}
	}

	/// <summary>
	/// Callback invoked when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		// Last instance to wake wins; OnDestroy clears the reference, so Instance is null after
		// teardown.
		s_instance = this;
	}
	
	/// <summary>
	/// Callback invoked at current instance destruction.
	/// </summary>
	void OnDestroy()
	{
		s_instance = null;
	}

	/// <summary>
	/// Initialize this instance, which gets called automatically by the
	/// Game Manager at the beginning.
	/// Unnecessary for iOS through Game Center.
	/// </summary>
	public override void Initialize()
	{
		_Authenticate();
		// Authentication runs asynchronously, so this flag only means the request was sent.
		m_hasInitialized = true;
	}

	/// <summary>
	/// Determines if this instance has initialized.
	/// </summary>
	/// <returns><c>true</c> if this instance has initialized; otherwise, <c>false</c>.</returns>
	public override bool HasInitialized()
	{
		return m_hasInitialized;
	}

	/// <summary>
	/// Authenticate the customer. For safety, the main game doesn't call this in start, though
	/// authentication takes place whenever the social portal function is called.
	/// </summary>
	public void Authenticate()
	{
		_Authenticate();
	}
	
	/// <summary>
	/// Report the current player's score on a designed leaderboard.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="score">Score.</param>
	public void ReportScore(SocialData.Leaderboard id, long score)
	{
		// Unsigned reports are dropped silently, not queued; scores earned while signed out are
		// lost.
		if (!Social.localUser.authenticated) {
			return;
		}
			
		_ReportScore(id, score);
	}

	/// <summary>
	/// Report an achievement to Google Play Games.
	/// Google Play Games wants strictly 100% or 0% completion for their achievements, a bit
	/// constraining but hey it's what we're going for.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void ReportAchievement(SocialData.Achievement id)
	{
		if (!Social.localUser.authenticated) {
			return;
		}
		
		_ReportAchievement(id);
	}

	/// <summary>
	/// Reveal a hidden achievement to the current player.
	/// Google Play Games wants strictly 100% or 0% completion for their achievements, a bit
	/// constraining but hey it's what we're going for.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void RevealAchievement(SocialData.Achievement id)
	{
		if (!Social.localUser.authenticated) {
			return;
		}
		
		_RevealAchievement(id);
	}

	/// <summary>
	/// Shows the portals for the leaderboard UI.
	/// </summary>
	public void ShowLeaderboards()
	{
		if (!Social.localUser.authenticated) {
			// Authentication is asynchronous, so the UI is shown once sign-in succeeds.
			_Authenticate(Social.ShowLeaderboardUI);
			return;
		}
		
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// Shows the portals for the achievement UI.
	/// </summary>
	public void ShowAchievements()
	{
		if (!Social.localUser.authenticated) {
			_Authenticate(Social.ShowAchievementsUI);
			return;
		}
		
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Authenticate the current local user through the google api.
	/// </summary>
	private void _Authenticate(Action onSignedIn = null)
	{
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();
		// Activate must run before this call, so Social routes to Google Play Games rather than
		// the default platform.
		Social.localUser.Authenticate((bool success) => {
			if (success && onSignedIn != null) {
				onSignedIn();
			}
		});
	}
	
	/// <summary>
	/// Internal function to report score, which has no pre-checking on whether
	/// the local user's authenticated.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="score">Score.</param>
	private void _ReportScore(SocialData.Leaderboard id, long score)
	{
		// The success result is ignored, so a failed submit is neither retried nor logged.
		Social.ReportScore(score, SocialData.ToKey(id), (bool success) => {
		});
	}

	/// <summary>
	/// Internal function to report an achievement, which has no pre-checking on whether
	/// the local user's authenticated.
	/// </summary>
	/// <param name="type">Type.</param>
	private void _ReportAchievement(SocialData.Achievement type)
	{
		// 100 marks the achievement as unlocked, since Google Play Games takes only 0 or 100.
		Social.ReportProgress(SocialData.ToKey(type), 100, (bool success) => {
		});
	}

	/// <summary>
	/// Internal function to reveal an achievement, which has no pre-checking on whether
	/// the local user's authenticated.
	/// </summary>
	/// <param name="type">Type.</param>
	private void _RevealAchievement(SocialData.Achievement type)
	{
		// A progress of 0 reveals a hidden achievement without unlocking it.
		Social.ReportProgress(SocialData.ToKey(type), 0.0f, (bool success) => {
		});
	}
}
