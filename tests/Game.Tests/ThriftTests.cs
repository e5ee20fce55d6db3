/*
 * Round-trips Thrift-generated game structs through ThriftUtility.Save and Load with
 * SecureMode.None. It checks that a saved struct comes back field for field and byte for byte, and
 * that Load reports broken input as a returned error string. It also checks that reading a struct
 * without a required field throws.
 */
using System.Collections.Generic;
using System.Linq;
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using TaltaDor.Profile;
using Thrift.Protocol;
using Xunit;

public class ThriftTests
{
    /// <summary>
    /// One reward carries the optional CharacterState with a skill count and the other has none, so
    /// both the present and the absent case are encoded.
    /// </summary>
    static GachaRewards SampleGachaRewards()
    {
        var state = CharacterState.Alloc("hulk");
        state.SkillCount = new Dictionary<string, int> { { "smash_lv1", 2 } };
        var reward = new Reward(RewardType.Suit, "hulk1", 1) { Situation = new List<RewardSituation> { RewardSituation.NewChar }, CharacterState = state };
        return new GachaRewards(true, new List<Reward> { reward, new Reward(RewardType.Currency, "iso8", 30) });
    }

    [Fact]
    public void GachaRewardsComeBackWithTheOptionalCharacterStateOfAReward()
    {
        byte[] bytes;
        ThriftUtility.Save(SampleGachaRewards(), "gacha", out bytes, ThriftUtility.SecureMode.None);

        GachaRewards read;
        // Load returns null on success and an error string otherwise.
        Assert.Null(ThriftUtility.Load(bytes, "gacha", out read, ThriftUtility.SecureMode.None));

        Assert.Equal(RewardSituation.NewChar, read.Rewards[0].MainSituation);
        Assert.Equal(2, read.Rewards[0].CharacterState.SkillCount["smash_lv1"]);
        Assert.Null(read.Rewards[1].CharacterState);
        byte[] again;
        // Saving the read value again gives identical bytes, so nothing was dropped or added on
        // the round trip.
        ThriftUtility.Save(read, "gacha", out again, ThriftUtility.SecureMode.None);
        Assert.Equal(bytes, again);
    }

    [Fact]
    public void TruncatedBytesGiveAnErrorInsteadOfAThrow()
    {
        byte[] bytes;
        ThriftUtility.Save(SampleGachaRewards(), "gacha", out bytes, ThriftUtility.SecureMode.None);

        GachaRewards read;
        // Cutting off the last 4 bytes makes Load return an error naming the "gacha" label and
        // leave the out value null.
        string error = ThriftUtility.Load(bytes.Take(bytes.Length - 4).ToArray(), "gacha", out read, ThriftUtility.SecureMode.None);

        Assert.NotNull(error);
        Assert.Contains("gacha", error);
        Assert.Null(read);
    }

    [Fact]
    public void ANotificationWithoutItsTimestampFailsToRead()
    {
        var stream = new System.IO.MemoryStream();
        // The Notification is written by hand with only field 1 and then a field stop, so the
        // timestamp is left out.
        var oprot = new TCompactProtocol(new Thrift.Transport.TStreamTransport(null, stream));
        oprot.WriteStructBegin(new TStruct("Notification"));
        oprot.WriteFieldBegin(new TField("from", TType.String, 1));
        oprot.WriteString("server");
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
        // The stream is rewound so the reader starts at the struct's beginning.
        stream.Position = 0;

        var notification = new Notification();
        // The generated Read throws instead of returning an error, unlike ThriftUtility.Load.
        Assert.Throws<TProtocolException>(() => notification.Read(new TCompactProtocol(new Thrift.Transport.TStreamTransport(stream, null))));
    }
}
