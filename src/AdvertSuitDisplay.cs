/*
 * On Start, fetches the session's data model and stops with a warning if there is none; otherwise,
 * when a suit display is assigned, casts the configured suit id string to a suit id, shows that
 * suit, and shows the first skill of the displayed skin in the skill display.
 */
using TaltaDor.DataModel;
using Debug = Log;
using UnityEngine;
/// <summary>
/// Displays information about a specific character suit in a character full art gacha banner.
/// </summary>
public class AdvertSuitDisplay : MonoBehaviour
{
        public string suitId;
        public CharacterInfoDisplay suitDisplay;
        public SkillInfoDisplay skillDisplay;
        public GameObject modelDisplay;

        TaltaDor.DataModel.Model model;

        void Start()
        {
                this.model = SessionManager.Instance.DataModel;
                if (this.model == null)
                {
                        Debug.Warning("Could not set up suit advert because no model could be found.");
                        return;
                }

                if (this.suitDisplay != null)
                {
                        var suitId = (CharacterSuitId)this.suitId;
                        this.suitDisplay.SetAdvertisingSuit(suitId);
                        if (this.skillDisplay != null)
                        {
                                // Index 0 requires the skin to list at least one skill id; the
                                // skin read is the one suitDisplay holds after SetAdvertisingSuit.
                                this.skillDisplay.SetSkill((SkillId)this.suitDisplay.theSkin.SkillIds[0]);
                        }
                }
        }
}
