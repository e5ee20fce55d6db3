/*
 * Fills one leaderboard list row from an entry. Promote and demote bar rows only get a translated
 * caption in the name label and then return. Ordinary rows get their rank, score and name, a
 * striped background, and a status arrow whose sprite and tint follow the entry's promotion
 * status. Awake stores the background's starting color so that the striping can switch back to it.
 */
using UnityEngine;
using TaltaDor.Division;

/// <summary>
/// A leaderboard row to assign into the leaderboard list
/// </summary>
public class LeaderboardRow : MonoBehaviour {
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel pointsLabel;
	public UISprite backSprite;
	public UISprite statusSprite;
	
	/// <summary>
	/// Captured from backSprite in Awake and used for rows with an even visual index.
	/// </summary>
	private Color normBackground;
	public Color altBackground = Color.white;
	
	public Color promoColor = Color.green;
	public Color demoColor = Color.red;
	
	public string promoSatutsSprite = "icon_arrow_promotion"; 
	public string demoSatutsSprite = "icon_arrow_demotion";
	
	private void Awake() {
		if(backSprite != null) {
			normBackground = backSprite.color;
		}
	}
	
	public void SetEntry(LeaderboardPageEntry entry, int visualIndex) {
		string translated;
		// Bar rows leave rank, points, background and status untouched. If the translation is
		// missing, the name label keeps whatever text it had before.
		if(entry.rowType == LeaderboardPageEntry.RowType.PromoteBar) {
			if(PerSceneSingleton<TranslateScene>.Instance.TryGet("leaderboard_promoteBar_text", out translated)) {
				nameLabel.text = translated;
			}
			return;
		} else if(entry.rowType == LeaderboardPageEntry.RowType.DemoteBar) {
			if(PerSceneSingleton<TranslateScene>.Instance.TryGet("leaderboard_demoteBar_text", out translated)) {
				nameLabel.text = translated;
			}
			return;
		}
		
		rankLabel.text = string.Format("#{0}", entry.Rank);
		// The "{0:0}" format rounds the score to a whole number, so 12.6 shows as "13".
		pointsLabel.text = string.Format("{0:0}", entry.Score);
		nameLabel.text = entry.Name;
		if(backSprite != null) {
			// An odd visualIndex gets altBackground: index 3 is alternate, index 4 is normal.
			backSprite.color = visualIndex % 2 != 0 ? altBackground : normBackground;
		}
		
		if(statusSprite == null) {
			return;
		}
		if(entry.PromotionStatus == PromotionStatus.Promote) {
			statusSprite.gameObject.SetActive(true);
			statusSprite.spriteName = promoSatutsSprite;
			statusSprite.color = promoColor;
		} else if(entry.PromotionStatus == PromotionStatus.Demote) {
			statusSprite.gameObject.SetActive(true);
			statusSprite.spriteName = demoSatutsSprite;
			statusSprite.color = demoColor;
		} else {
			statusSprite.gameObject.SetActive(false);
		}
	}
}
