/*
 * Fills a gacha advert shown after a failed mission. On enable it looks up the last mission and
 * its planet, titles the advert with the mission mode, and shows the image and message for the
 * planet's preferred character class. It then searches the R5, R4 and R3 gacha buckets, in that
 * order, for a skin bucket holding a character of that class. It names the first match in a boost
 * message and hides the message when none matches. A failed lookup logs and returns, leaving the
 * later fields untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TaltaDor;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class MissionFailGachaAdvertContent : GachaAdvertContent {

  public GameObject blasterImage;
  public GameObject tacticianImage;
  public GameObject bruiserImage;

  public UILabel mainTitle;
  public UILabel classMessage;
  public UILabel characterEventBoostMessage;

  /// <summary>
  /// Lowercase class names used in translation keys and logs; looking up a class not listed here
  /// throws.
  /// </summary>
  private Dictionary<CharacterClass, string> _classNames = new Dictionary<CharacterClass, string> {
    { CharacterClass.Blaster, "blaster" },
    { CharacterClass.Bruiser, "bruiser" },
    { CharacterClass.Generalist, "generalist" },
    { CharacterClass.Tactician, "tactician" },
  };

  /// <summary>
  /// The search order for the recommended character: the first bucket listed is tried first.
  /// </summary>
  private readonly List<string> _gachaBucketIds = new List<string> {
    { "R5" },
    { "R4" },
    { "R3" },
  };

	// Use this for initialization
  public void OnEnable() {
    var missionId = string.Empty;

    // Without a last mission id, nothing is filled in.
    if (string.IsNullOrEmpty(SessionManager.Instance.lastMissionId)) {
      Log.Warning("{0} found no last mission id", name);
      return;
    }

    if (string.IsNullOrEmpty(missionId)) {
      missionId = SessionManager.Instance.lastMissionId;
    }

    if (string.IsNullOrEmpty(missionId)) {
      Log.Error("{0} could not initialize without a mission id", name);
      return;
    }

    Model db = Model.Instance;

    Mission mission;
    if (!db.Missions.TryGetValue(missionId, out mission)) {
      Log.Error("{0} could not find mission '{1}'", name, missionId);
      return;
    }

    Planet planet;
    if (!db.Planets.TryGetValue(mission.PlanetId, out planet)) {
      Log.Error("{0} can't find planet {1} for mission {2}", name, mission.PlanetId, missionId);
      return;
    }

    if (mainTitle != null) {
      MissionMode modeType = db.Missions[missionId].Mode;
      // The mode label comes from the key mission_mode_ followed by the lowercase mode name.
      string mode = TranslateScene.Instance.Get(string.Format("mission_mode_{0}", modeType.ToString().ToLower()));

      mainTitle.text = string.Format(TranslateScene.Instance.Get("gacha_advert_mission_fail_title"), mode);
    }
    else {
      Log.Warning("{0} main title is null", name);
    }

    CharacterClass bestType = planet.PreferCharacterClass;
    // Only Blaster, Tactician and Bruiser have images, so a Generalist preference hides all three.
    ShowClassImage(bestType);

    if (classMessage != null) {
      var translationKey = string.Format("gacha_advert_mission_fail_{0}_message", _classNames[bestType]);
      classMessage.text = TranslateScene.Instance.Get(translationKey);
    }

    ShowRecommendedCharacter(bestType);
  }

  private void ShowClassImage(CharacterClass classType) {
    Log.Debug("{0} showing class image for {1}", name, _classNames[classType]);

    if (blasterImage != null) {
      blasterImage.SetActive(classType == CharacterClass.Blaster);
    }

    if (tacticianImage != null) {
      tacticianImage.SetActive(classType == CharacterClass.Tactician);
    }

    if (bruiserImage != null) {
      bruiserImage.SetActive(classType == CharacterClass.Bruiser);
    }
  }

  private void ShowRecommendedCharacter(CharacterClass bestClass) {
    if (characterEventBoostMessage == null) {
      Log.Warning("{0} recommended character GUI is null", name);
      return;
    }

    Model db = Model.Instance;

    var characterName = string.Empty;

    //search the gacha buckets in order, first one to match the char class is used
    foreach (var bucketId in _gachaBucketIds) {
      GachaBucket bucket;
      if (!db.GachaBuckets.TryGetValue(bucketId, out bucket)) {
        Log.Debug("{0} can't find gacha bucket {1}", name, bucketId);
        continue;
      }

      // Only buckets whose product type is skin, in any letter case, are searched.
      if (bucket.ProductType.ToLower() != "skin") {
        Log.Debug("{0} can't find skins in bucket {1} (type={2})", name, bucket.GachaBucketId, bucket.ProductType);
        continue;
      }

      characterName = GetCharacterNameFromBucket(bucket, bestClass);
      if (!string.IsNullOrEmpty(characterName)) {
        break;
      }
    }

    // An empty name means no bucket matched, so the message object is hidden.
    if (string.IsNullOrEmpty(characterName)) {
      characterEventBoostMessage.gameObject.SetActive(false);
      Log.Warning("{0} found no matching character for class {1}", name, _classNames[bestClass]);
      return;
    }

    Log.Debug("{0} showing recommended character {1}", name, characterName);

    characterEventBoostMessage.gameObject.SetActive(true);
    characterEventBoostMessage.text = string.Format(TranslateScene.Instance.Get("gacha_advert_mission_fail_character_event_boost"), characterName);
  }

  /// <summary>
  /// Returns the translated character name for the first product id in the bucket that resolves to
  /// a skin of the requested class, or an empty string; ids without a skin entry are skipped.
  /// </summary>
  private string GetCharacterNameFromBucket(GachaBucket bucket, CharacterClass bestClass) {
    CharacterSkin charSkin;

    //in no particular order, find the first character in this bucket that has the matching class
    foreach (var skuId in bucket.ProductIds) {
      if (!SessionManager.Instance.DataModel.Skins.TryGetValue(skuId, out charSkin)) {
        Log.Debug("{0} found no skin for skinId {1}", name, skuId);
        continue;
      }

      if (charSkin.Character.CharacterClass == bestClass) {
        return TranslateScene.Instance.Get(charSkin.Character.name);
      }
    }

    Log.Debug("{0} found no {1} match in bucket {2}", name, _classNames[bestClass], bucket.GachaBucketId);
    return string.Empty;
  }

}
