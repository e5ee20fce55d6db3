/*
 * Shows the current event season: translated texts, the boosted-skin portraits ordered by how
 * available they are to the player, the bonus multipliers and the leaderboard rewards of one tier.
 * OnReady waits for startup to finish, caches the season, model and profile, and then fills the
 * sections in a fixed order. SetupPortrait has to run before SetBonusMultiplier because it counts
 * the squad skins that pick the highlighted bonus. Tapping a portrait's icon calls OnErrorIcon,
 * whose popup leads to the team, store, gallery or planet-select screen depending on the slot's
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TaltaDor.DataModel;
using TaltaDor.Profile;

public class EventDetailController : MySubscreen<EventDetailController>
{
	[Serializable]
	public class CharDisplay
	{
		public enum Availability {
			InSquard,
			InCollection,
			None
		}
		
       public GameObject border;
       public GameObject inCollectionIcon;
       public GameObject noneIcon;
       public CharacterInfoDisplay character;

       [HideInInspector]
       public CharacterSkin suit;
	   [HideInInspector]
	   public Availability charState;
	   
	   /// <summary>
	   /// The icons' shared parent is hidden when the border shows (the skin is in the squad) and
	   /// shown in all other cases.
	   /// </summary>
	   public void ChangeChar(CharacterSkin newSuit, Availability newCharState, bool borderVisible, bool inCollectionVisible, bool noneIconVisible)
	   {
			suit = newSuit;
			charState = newCharState;
			border.SetActive(borderVisible);
			inCollectionIcon.SetActive(inCollectionVisible);
			noneIcon.SetActive(noneIconVisible);
			if (borderVisible)
			{
				noneIcon.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				noneIcon.transform.parent.gameObject.SetActive(true);
			}
	   }
	   
	   /// <summary>
	   /// Only the data and the icon states are exchanged; the portraits themselves stay in place
	   /// and are given their suits at the end of SetupPortrait.
	   /// </summary>
	   public void SwapCharacters(CharDisplay char2)
	   {
			CharacterSkin tempSkin = this.suit;
			Availability tempState = this.charState;
			bool tempBorder = border.activeSelf;
			bool tempnoneIcon = noneIcon.activeSelf;
			bool tempInColl = inCollectionIcon.activeSelf;
			
			this.ChangeChar(char2.suit, char2.charState, char2.border.activeSelf, char2.inCollectionIcon.activeSelf, char2.noneIcon.activeSelf);
			char2.ChangeChar(tempSkin, tempState, tempBorder, tempInColl, tempnoneIcon);
	   }
	}
	
	/// <summary>
	/// Nav stack entry that opens the event subscreen.
	/// </summary>
	public class NavEntry : BaseNavEntry
	{
		public NavEntry()
		{
			this.myScene = SceneRegistry.Scene.EventSubscreen;
		}
	}

	public UILabel title;
	public UILabel subTitle;
	public UILabel name;
	public UILabel description;
	
	public GotoSite moreLink;
	
	public List<CharDisplay> characters;
	public Color bonusTransperancy;
	public List<GameObject> bonusEnteries;
	public List<UILabel> bonusMultiplierEnteries;
	public List<RewardsEntry> rewardEntries;
	private int availableChar;
	
	private Season s;
	private Model database;
	private Profile player;

    public void OnReady()
	{
		HomeController.ShowSubscreenTitle(HomeController.SubscreenName.EventDetail);
		// The order matters: SetupPortrait sets availableChar, which SetBonusMultiplier reads.
		StartupManager.Instance.Callback(() => {
			s = Season.Current;
			database = Model.Instance;
			player = Singleton<SessionManager>.Instance.UserProfile;
			SetEventLabels();
			SetupPortrait();
			SetBonusMultiplier();
			SetRewards();
		});
    }

	private void SetEventLabels()
	{
		// Keys are built from the season id, for example event_{id}_title, with string.Empty
		// passed as the fallback text.
		if (title != null)
			title.text = TranslateScene.Instance.Get(string.Format("event_{0}_title",s.SeasonId),string.Empty).ToUpper();
			
		if (subTitle != null)
			subTitle.text = TranslateScene.Instance.Get(string.Format("event_{0}_subtitle", s.SeasonId), string.Empty).ToUpper();
			
		if (name != null)
			name.text = TranslateScene.Instance.Get(string.Format("event_{0}_name",s.SeasonId),string.Empty).ToUpper();
			
		if (description != null)
			description.text = TranslateScene.Instance.Get(string.Format("event_{0}_description",s.SeasonId),string.Empty);
			
		if (moreLink != null)
		{
			moreLink.siteCode = "event_detail_scene_title";
			moreLink.defaultAddress = s.EventURL;
		}
	}
	
	private void SetBonusMultiplier()
	{
		// Index 0 is never touched. The entry whose index equals the number of squad skins gets
		// full alpha and the rest get the alpha of bonusTransperancy. Example: two boosted skins
		// in the squad make entry 2 opaque.
		for(int x = 1; x < bonusEnteries.Count; x++)
		{
			if (x == availableChar) {
				bonusEnteries[x].GetComponent<UIWidget>().alpha = 1.0f;
			} else {
				bonusEnteries[x].GetComponent<UIWidget>().alpha = bonusTransperancy.a;
			}
		}
		
		// The setting array and bonusMultiplierEnteries are indexed with the same x, so both must
		// be at least as long as bonusEnteries.
		string[] Multpliers = TaltaDor.DataModel.Model.Instance.GetStringArraySetting(Model.Setting.eventSuitBoost);
		for (int x = 1; x < bonusEnteries.Count; x++)
			bonusMultiplierEnteries[x].text = string.Format("x{0}", Multpliers[x].ToString());
	}
	
	private void SetRewards()
	{   
		// Picks the tier with the smallest TierRank below 10; on a tie the first one found wins.
		// If no tier ranks below 10, "t1" is used.
		int lastRank = 10;
		string lastTier = "t1";
		foreach (Tier tr in database.Tiers.Values)
		{
			if (tr.TierRank < lastRank) {
				lastRank = tr.TierRank;
				lastTier = tr.TierId;
			}
		}
			
		var ls = database.EventLeaderboardRewards;
		List<EventLeaderboardReward> temp;
		// Without rewards for this season the error is logged and the reward slots keep their
		// earlier contents.
		if (!ls.TryGetValue(s.SeasonId, out temp))
		{
			Log.Error("No event data available for {0}",s.SeasonId);
			return;
		}
		
		//Sort (MaxRank [Asc], RewardType, RewardValue [Desc])
		temp.Sort(delegate (EventLeaderboardReward x, EventLeaderboardReward y) {
			//MaxRank
			var mr = x.MaxRank.CompareTo(y.MaxRank);
			if (mr != 0) { return mr; }
			
			//RewardType
			int xIDX = (x.RewardType == RewardType.Suit) ? 0 : 1;
			int yIDX = (y.RewardType == RewardType.Suit) ? 0 : 1;
			// dx is -1, 0 or 1, so suits come before any other reward type within the same
			// MaxRank. The list is sorted in place, so the model's own list keeps this order
			// afterwards.
			var dx = xIDX-yIDX;
			if (dx != 0) { return dx; }
			
			//RewardValue
			return y.RewardValue.CompareTo(x.RewardValue);

		});
		
		// Only rewards of the chosen tier fill slots, in sorted order, and the loop stops once
		// every reward entry is used.
		int slot = 0;
		foreach(EventLeaderboardReward entry in temp)
		{
			if (entry.TierId == lastTier) {
				if (entry.RewardType == RewardType.Suit)
				{
					rewardEntries[slot].SetSuit(player, entry.RewardId);
				}
				else
				{
					rewardEntries[slot].SetReward(entry.RewardId, entry.RewardType);
				}
				slot++;
				if (slot >= rewardEntries.Count) //max of prizes for event screen
					break;
									
			}
		}
	}
	
	private void SetupPortrait()
	{
			// Reset here because this method recounts the boosted skins that are in the squad.
			availableChar = 0;
			for (int i = 0; i < characters.Count; i++)
			{
				// A slot that gets no skin below stays None, so the sort never moves it ahead.
				characters[i].charState = CharDisplay.Availability.None;
				// A boost skin id missing from the model leaves the slot at None without calling
				// ChangeChar.
				if (i < s.BoostSkins.Count)
				{

					CharacterSkin cSkin;
					if (database.Skins.TryGetValue(s.BoostSkins[i], out cSkin))
					{
						CharacterState cState;
						if (player.Characters.TryGetValue(cSkin.CharacterId, out cState))
						{
							if (cState.Skins.Contains(cSkin.SkinId))
							{
								// InSquard needs the character in the squad and the skin among its
								// active skins. An owned skin that does not meet this is
								// InCollection; a skin the player does not own, or a character the
								// player does not have, is None.
								if (player.Squad.Contains(cSkin.CharacterId) && cState.ActiveSkinId.Contains(cSkin.SkinId))
								{
									availableChar++;
									characters[i].ChangeChar(cSkin, CharDisplay.Availability.InSquard, true, false, false);
								}
								else
								{
									characters[i].ChangeChar(cSkin, CharDisplay.Availability.InCollection, false, true, false);
								}
							}
							else
							{
								characters[i].ChangeChar(cSkin, CharDisplay.Availability.None, false, false, true);
							}
						}
						else
						{
							characters[i].ChangeChar(cSkin, CharDisplay.Availability.None, false, false, true);
						}
					}
				}
				else
				{
					// This branch runs when i is past the end of BoostSkins, so the slot
					// index is logged instead of a skin id.
					Log.Error(" EventDetail: No boosted skin for slot {0}", i);
					characters[i].character.gameObject.SetActive(false);
				}
			}
			
			// Ordering pass: each slot that is not InSquard pulls in later non-None slots and
			// stops when an InSquard slot arrives. Example: [InCollection, None, InSquard] becomes
			// [InSquard, None, InCollection] and then [InSquard, InCollection, None].
			for(int i = 0; i < characters.Count; i++)
			{
				if (characters[i].charState != CharDisplay.Availability.InSquard)
				{
					for (int j = i+1; j < characters.Count; j++)
					{
						if (characters[j].charState != CharDisplay.Availability.None)
						{
							characters[i].SwapCharacters(characters[j]);
							if (characters[i].charState == CharDisplay.Availability.InSquard)
								break;
						}
					} 
				}
				
				// Only slots that have gone through ChangeChar have a suit; the others are
				// skipped.
				if (characters[i].suit != null)
					characters[i].character.SetSuit(characters[i].suit.SkinId);
			}
	}
	
	public void OnErrorIcon(GameObject go)
	{
		//Special Case here as we go out of alignment between array of Acceptable skins and array of boosters
		int charIndex = int.Parse(go.name)-1;
		int skinIndex = s.BoostSkins.FindIndex(it => it == characters[charIndex].suit.SkinId); 
		
		Action onCancel = () => { };
		
		string message;
		string title;
		string cancelCopy = TranslateScene.Instance.Get("default_cancel_label", "CANCEL").ToUpper();
		string okCopy = TranslateScene.Instance.Get("default_ok_label", "OK");
		
		Action onOk;
		// An owned skin that is not in the squad leads to character select; every other state uses
		// the skin's message type for both the text keys and the destination.
		if (characters[charIndex].charState == CharDisplay.Availability.InCollection)
		{
			title = TranslateScene.Instance.Get(string.Format("event_details_notEquiped_title"), "YOU NEED THIS HERO").ToUpper();
			message = TranslateScene.Instance.Get(string.Format("event_details_notEquiped_message"), "ADD ME TO YOUR TEAM TO HAVE EXTRA BONUS").ToUpper();
			onOk = () => {
				Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.TeamScene);
				NavStack.RequestPush(new CharacterSelectController.NavEntry());
			};
		}
		else
		{
			title = TranslateScene.Instance.Get(string.Format("event_details_{0}_title",s.BoostSkinsMessageType[skinIndex]), "YOU NEED ME").ToUpper();
			message = TranslateScene.Instance.Get(string.Format("event_details_{0}_message",s.BoostSkinsMessageType[skinIndex]), "Acquire me by winning games").ToUpper();
			// Premium gacha skins open the store, event prize and event leaderboard skins open the
			// gallery, and anything else goes to planet select.
			switch(s.BoostSkinsMessageType[skinIndex])
			{
				case BoostSkinsMessageTypes.gachaPremium:
					onOk = () => {
						NavStack.RequestPush(new StoreController.NavEntry());
					};
					break;
					
				case BoostSkinsMessageTypes.eventPrizes:
				case BoostSkinsMessageTypes.eventLB:
					onOk = () => {
						NavStack.RequestPush(new GalleryController.NavEntry());
					};
					break;

				case BoostSkinsMessageTypes.generic:
				default:
					onOk = () => {
						HomeController.GotoPlanetSelect();
					};
					break;
			}
		}
			
		
		string suitAtlas = characters[charIndex].suit.IconAtlas;
		string suitSprite = characters[charIndex].suit.IconSprite;
		// The popup image is built from the slot's suit icon atlas and sprite.
		UISpriteProxy.SpriteId icon = new UISpriteProxy.SpriteId();
		icon.assetName = suitAtlas;
		icon.spriteName = suitSprite;

		var popData = ImagePopupController.Full(
            title: title,
            message: message,
            cancelCopy: cancelCopy, onCancel: onCancel,
            okCopy: okCopy, onOk: onOk,
			img: icon
        );
		// The default popup scene is replaced with the icon popup scene.
		popData.scene = SceneRegistry.Scene.IconPopupScene;
		PopupManager.Show(popData);
	}
	
	public void GotoRewards()
	{
		// Records the navigation for analytics before opening the gallery.
		Singleton<AnalyticsReporting>.Instance.NavigationEvent(AnalyticsReporting.NavigationScenes.RewardsScene);
		NavStack.RequestPush(new GalleryController.NavEntry());
	}
	
    public void OnPlayButton() {
        HomeController.GotoPlanetSelect();
    }
}
