/*
 * Fills a planet card's optional widgets, where any unassigned field is skipped. SetMission reads
 * the planet's static data from the model by the progress entry's planet id and combines it with
 * the progress values; SetLocked only sets the lock reason text; SetPlanet fills just the image
 * and description. Both setters do nothing when the model is missing or the planet id is not in
 * it.
 */
using TaltaDor.Profile;
using UnityEngine;

public class PlanetInfoDisplay : MonoBehaviour
{
    public UILabel title;
    public UILabel subtitle;
    public UISpriteProxy recommendedClass;
    public UILabel epBonus;
    public UILabel masteryLevel;
    public UILabel progressCur;
    public UILabel progressMax;
    public UIProgressBar progressVal;
    public UILabel lockedString;
    public UIToggle isBoss;
    public UIToggle isLocked;

    public UILabel description;
    public UISpriteProxy image;

    public void SetMission(MissionProgress info)
    {
        if(TaltaDor.DataModel.Model.Instance == null)
        {
            return;
        }

        TaltaDor.DataModel.Planet dbPlanet;
        var planetKey = info.PlanetId;
        if(!TaltaDor.DataModel.Model.Instance.Planets.TryGetValue(planetKey, out dbPlanet))
        {
            return;
        }

        if(isBoss != null)
        {
            isBoss.value = info.IsBossPlanet;
        }

        if(isLocked != null)
        {
            isLocked.value = info.Locked;
        }

        if(title != null)
        {
            title.text = dbPlanet.Name;
        }
        if(subtitle != null)
        {
            subtitle.text = dbPlanet.Description;
        }

        if(image != null)
        {
            image.ChangeAsset(dbPlanet.IconSprite, dbPlanet.IconAtlas);
        }

        if(recommendedClass != null)
        {
            recommendedClass.ChangeAsset(TaltaDor.DataModel.Character.ClassIconFor(dbPlanet.PreferCharacterClass));
        }

        if(epBonus != null)
        {
            // The stored multiplier is shown plus one with one decimal, so 0.5 displays as "1.5x".
            epBonus.text = string.Format("{0:0.0}x", info.EpMultiplier + 1);
        }

        if(masteryLevel != null)
        {
            masteryLevel.text = info.MasteryLevel.ToString();
        }
        if(progressMax != null)
        {
            progressMax.text = string.Format("/{0}", info.WinsRequired);
        }
        if(progressCur != null)
        {
            progressCur.text = info.PlayerWins.ToString();
        }
        if(progressVal != null)
        {
            // Fill fraction is wins over wins required, e.g. 2 of 4 gives 0.5.
            progressVal.value = (float)info.PlayerWins / (float)info.WinsRequired;
        }

        // Text and toggles above can change widget sizes, so every child table, inactive ones
        // included, is laid out again.
        foreach(var table in GetComponentsInChildren<UITable>(true))
        {
            table.Reposition();
        }
    }

    public void SetLocked(string requires)
    {
        if(lockedString != null)
        {
            lockedString.text = requires;
        }
    }

    public void SetPlanet(TaltaDor.DataModel.PlanetId planet)
    {
        if(TaltaDor.DataModel.Model.Instance == null)
        {
            return;
        }
        TaltaDor.DataModel.Planet dbPlanet;
        if(!TaltaDor.DataModel.Model.Instance.Planets.TryGetValue(planet.Value, out dbPlanet))
        {
            return;
        }

        if(image != null)
        {
            image.ChangeAsset(dbPlanet.IconSprite, dbPlanet.IconAtlas);
        }

        if(description != null)
        {
            description.text = dbPlanet.Description;
        }
    }
}
