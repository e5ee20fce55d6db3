using System.Collections.Generic;
using System.Linq;
using TaltaDor.Game;
using Xunit;

public class ThriftTests
{
    static MissionEnds SampleMissionEnds()
    {
        var rewards = new Rewards(173, 104, new Dictionary<string, int> { { "iso8", 42 }, { "BE", 3 } },
            new List<string> { "hulk1", "thor2" }, new List<string> { "hulk_skill1" });
        rewards.BaseEventPoints = 80;
        return new MissionEnds(true)
        {
            MissionRewards = new Dictionary<long, Rewards> { { 7000000001L, rewards } },
            DamageDone = new Dictionary<long, int> { { 7000000001L, -5 }, { 2, 300000 } },
        };
    }

    [Fact]
    public void MissionEndsComesBackFromItsBytesWithItsListsMapsAndNestedStruct()
    {
        byte[] bytes;
        Assert.Null(ThriftUtility.Save(SampleMissionEnds(), "mission ends", out bytes, ThriftUtility.SecureMode.None));

        MissionEnds read;
        Assert.Null(ThriftUtility.Load(bytes, "mission ends", out read, ThriftUtility.SecureMode.None));

        Rewards rewards = read.MissionRewards[7000000001L];
        Assert.True(read.Success);
        Assert.Equal(new[] { "hulk1", "thor2" }, rewards.Skins);
        Assert.Equal(42, rewards.Currency["iso8"]);
        Assert.True(rewards.__isset.baseEventPoints);
        Assert.Equal(80, rewards.BaseEventPoints);
        Assert.Equal(-5, read.DamageDone[7000000001L]);
        Assert.False(read.__isset.skillDamageDone);
        byte[] again;
        ThriftUtility.Save(read, "mission ends", out again, ThriftUtility.SecureMode.None);
        Assert.Equal(bytes, again);
    }

    [Fact]
    public void TruncatedBytesGiveAnErrorInsteadOfAThrow()
    {
        byte[] bytes;
        ThriftUtility.Save(SampleMissionEnds(), "mission ends", out bytes, ThriftUtility.SecureMode.None);

        MissionEnds read;
        string error = ThriftUtility.Load(bytes.Take(bytes.Length - 4).ToArray(), "mission ends", out read, ThriftUtility.SecureMode.None);

        Assert.NotNull(error);
        Assert.Contains("mission ends", error);
        Assert.Null(read);
    }
}
