/*
 * Checks the master data model and the player profile after a round trip through ThriftUtility's
 * save and load. A small model built in code is saved, loaded and decorated, and the lookups the
 * screens read are asserted against it. A profile is then copied the same way and decorated while
 * that model is the current one, which is why the second test calls LoadedModel first and drops
 * its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using Xunit;
using Profile = TaltaDor.Profile.Profile;

public class DataModelTests
{
    // Every list and map the struct sends, empty.
    static T WithEmptyCollections<T>() where T : new()
    {
        var value = new T();
        // Only properties with a public setter and a generic type, such as lists and dictionaries,
        // get a fresh empty instance from their parameterless constructor; any other property, a
        // string for one, keeps its default.
        foreach (var p in typeof(T).GetProperties().Where(p => p.GetSetMethod() != null && p.PropertyType.IsGenericType))
        {
            p.SetValue(value, Activator.CreateInstance(p.PropertyType));
        }
        return value;
    }

    static Model LoadedModel()
    {
        var model = WithEmptyCollections<Model>();
        model.Characters["hulk"] = new Character { CharacterId = "hulk", AutoAttackSkills = new List<string>() };
        model.Skins["hulk1"] = new CharacterSkin("hulk1", "hulk", "hulk_prefab", Rarity.R3, 0, EnemyTargetType.Enemy, new List<string> { "smash_lv1" });
        model.Skills["smash_lv2"] = new Skill { SkillId = "smash_lv2", ModelAnim = "smash" };
        // smash_lv2 sits at index 1 of the progression: the test expects level 2 and an upgrade
        // cost of 250, the next entry of Iso8Cost.
        model.SkillUpgradeList.Add(new SkillUpgrade { FeederSkillId = "smash_lv1", SkillProgression = new List<string> { "smash_lv1", "smash_lv2", "smash_lv3" }, Iso8Cost = new List<int> { 0, 100, 250 } });
        // Two rewards share the id planet1, and the test expects them grouped under it in the
        // order they were added.
        model.MissionUnlockRewardList.Add(new MissionUnlockReward { MissionUnlockId = "planet1", RewardType = RewardType.Currency, RewardId = "iso8", RewardValue = 50 });
        model.MissionUnlockRewardList.Add(new MissionUnlockReward { MissionUnlockId = "planet1", RewardType = RewardType.Suit, RewardId = "hulk1", RewardValue = 1 });
        model.NumericalSettings["numBlurbs"] = 3;

        byte[] bytes;
        // A non-null result is an error message, so Assert.Null means the step succeeded.
        Assert.Null(ThriftUtility.Save(model, "master data model", out bytes, ThriftUtility.SecureMode.None));
        Model loaded;
        Assert.Null(ThriftUtility.Load(bytes, "master data model", out loaded, ThriftUtility.SecureMode.None));
        loaded.Decorate();
        return loaded;
    }

    [Fact]
    public void ALoadedModelAnswersTheLookupsTheScreensUse()
    {
        Model model = LoadedModel();

        Assert.Same(model, Model.Instance);
        Assert.Equal("hulk", model.Skins["hulk1"].Character.CharacterId);
        // No rarity is given to any skill; R3 is set only on the hulk1 skin, whose skill list
        // names smash_lv1, the progression's feeder.
        Assert.Equal(Rarity.R3, model.Skills["smash_lv2"].rarity);
        Assert.Equal(2, model.Skills["smash_lv2"].level);
        Assert.Equal(250, model.Skills["smash_lv2"].costToUpgrade);
        Assert.Equal(new[] { "iso8", "hulk1" }, model.MissionUnlockRewards["planet1"].Select(it => it.RewardId));
        Assert.Equal(3, model.GetIntSetting(Model.Setting.numBlurbs));
        // warmupDelay is not in NumericalSettings, so the default given, 7, comes back.
        Assert.Equal(7, model.GetIntSetting(Model.Setting.warmupDelay, 7));
    }

    [Fact]
    public void ADecoratedProfileHasAStateForEverySquadMemberAndRatesThemByTheirBestSuit()
    {
        LoadedModel();
        var profile = WithEmptyCollections<Profile>();
        // thor is in the squad with no CharacterState, so decorating must create one for him, and
        // with no suit he rates R1.
        profile.Squad.AddRange(new[] { "hulk", "thor" });
        var hulk = CharacterState.Alloc("hulk");
        hulk.Skins.Add("hulk1");
        profile.Characters["hulk"] = hulk;
        byte[] bytes;
        ThriftUtility.Save(profile, "source profile", out bytes, ThriftUtility.SecureMode.Default);
        Profile copy;
        // The name given to Load differs from the one given to Save, and the load still succeeds.
        Assert.Null(ThriftUtility.Load(bytes, "dup profile", out copy, ThriftUtility.SecureMode.Default));

        copy.DecorateLocalProfile();

        Assert.Equal("thor", copy.CharacterForId("thor").CharacterId);
        Assert.Equal(Rarity.R3, copy.GetRarityForCharacter("hulk"));
        Assert.Equal(Rarity.R1, copy.GetRarityForCharacter("thor"));
    }
}
