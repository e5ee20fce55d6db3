using System;
using System.Collections.Generic;
using UnityEngine;
using TaltaDor.Profile;
using TaltaDor.DataModel;
using TaltaDor.Division;

/// <summary>
/// This class highlights the current player's tier on the leaderboard screen.
/// It listens to profile updates to detect when the current tier has changed.
/// It has a list of sprite buttons that each represent a tier and will
/// highlight the current tier and dim the others.
/// </summary>
public class TierIconSelector : MonoBehaviour
{
	public List<GameObject> tierButtons;
	public UILabel tierLabel;
	public string translationKey;
	
	void Start()
	{
		Singleton<SessionManager>.Instance.ProfileUpdated += UpdateCurrentTier;
	}
	
	void OnEnable()
	{
        UpdateCurrentTier( Singleton<SessionManager>.Instance.UserProfile );
	}
	
	void OnDestroy()
	{
		Singleton<SessionManager>.Instance.ProfileUpdated -= UpdateCurrentTier;
	}
	
	
	public void UpdateCurrentTier( Profile profile )
	{
		Model model = Model.Instance;
		if ( null != model )
		{
			Tier tier;
			// Assumes the profile and its DivisionInfo are set; a null profile on OnEnable throws.
			if ( !model.Tiers.TryGetValue( profile.DivisionInfo.TierId, out tier ) )
			{
				Log.Error( "Cannot find Tier for TierID: {0}", profile.DivisionInfo.TierId );
				return;
			}
			
			foreach( var button in tierButtons )
			{
				// Buttons are matched to tiers by GameObject name, which must equal the TierId
				// text exactly.
				if ( tier.TierId.ToString() != button.gameObject.name )
				{
					button.GetComponent<UIToggle>().value = false;
				}
				else
				{
					button.GetComponent<UIToggle>().value = true;
					if ( tierLabel != null && PerSceneSingleton<TranslateScene>.Instance )
					{
						string tierName = PerSceneSingleton<TranslateScene>.Instance.Get(
							string.Format( "tier_name_{0}", tier.TierName.ToLower() ), tier.TierName.ToUpper() ).ToUpper();
						tierLabel.text = string.Format(
							PerSceneSingleton<TranslateScene>.Instance.Get( translationKey, tierName ), tierName );
					}
				}
			}
		}
	}
}
