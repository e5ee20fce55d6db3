using UnityEngine;
using System.Diagnostics;

public static class SceneRegistry
{
	public enum Scene
	{
	    /// <summary>
	    /// Value 0 is the default of an uninitialised Scene field, so it must stay first.
	    /// </summary>
	    Default, //default Scene - don't put core game info here! this is the implicit no-op.
		/// <summary>
		/// The underscore avoids a clash with the 'null' of System.Diagnostics.Debug, which this
		/// file imports.
		/// </summary>
		_NULL,   // Denotes special state of nothing visible. (System.Diagnostics.Debug overrides 'null')
		OpeningSplash,
		CoreGameOverlay,
		CoreGameScene,
		DebugScene,
		LoadingPopupScene,
		StandardPopupScene,
		PlanetSelect,
		DeathSubscreen,
		CharacterSelect,
		MatchupSubscreen,
		UpsellSubscreen,
		ResultSubscreen,
		RewardsInboxSubscreen,
		SpaceSubscreen,
		MissionRewardsSubscreen,
		BackgroundSubscreen,
		HomeScene,
		LeaderboardScene,
		GalleryScene,
		WelcomeScene,
		Tutorial1Scene,
		RewardsScene,
		PreloadScene,
		SiteScene,
		StoreSubscreen,
		EventSubscreen,
		NoButtonPopupScene,
		ImagePopupScene,
		GachaRevealScene,
		OneButtonPopupScene,
		ConfirmItemPurchase,
		RateUsPopupScene,
		IconPopupScene,
		QuestsScene,
		ProfileManageScene,
		FriendsScene,
		LoginBonus,
		PartyMatchMakingScene,
		XpItemPopupScene,
		MovieScene,
		SettingsScene,
		HelpScene,
		ForumsScene,
		GachaAdvertPopupScene,
		/// <summary>
		/// Unity serializes enums by integer, so new scenes belong at the end; inserting one in the
		/// middle shifts every stored value after it.
		/// </summary>
		FriendSearchPopupScene,
	}
	
	// Default timing when changing the scene synchronous with level load.
	public const float kDefaultSceneLoadingDelay = 0f;
	
	// Default timing when we only want to animate the scene motion, not level load.
	// Should be greater than the close and open times for all the scenes involved.
	public const float kDefaultAnimationDelay = 0.3f;
	
	// Do not put other random stuff here!
	// don't use scene refs, too much targeting stuff and enum value shuffling
	// issues, but this is a good indicator point for these rare special cases.
	public static bool WaitForOldSceneBeforeNextLoads( Scene incomingScene )
	{
		switch( incomingScene )
		{
			// Only CoreGameScene waits for the old scene to unload before it loads.
			case Scene.CoreGameScene:
				// gets ResourceWarningsManager loaded before character assets.
				return true;
		}
		
		return false;
	}
	
	public static bool ShowLoadingImmediately( Scene incomingScene )
	{
		switch( incomingScene )
		{
			// This case currently returns the same as default and is listed only to document its
			// intent.
			case Scene._NULL: // in this case, we're only hiding some options, but not the whole menu.
			default:
				return false;
		}
	}
}
