// Game server stand-in: the event's rewards in the data model. Each season gives three grades of
// rewards, at 100, 300 and 600 event points and, in every tier, to ranks 11 to 100, 2 to 10 and 1:
// ISO-8 and battle energy refills, more of both, then ASC and the season's boost suit that is had
// as an event prize.
using TaltaDor.DataModel;

namespace GameServer
{
	public static class EventContent
	{
		public static void AddTo(Model m)
		{
			int[] points = { 100, 300, 600 }, minRanks = { 11, 2, 1 }, maxRanks = { 100, 10, 1 };
			foreach (Season season in m.Seasons.Values)
			{
				string prize = season.BoostSkins[season.BoostSkinsMessageType.IndexOf(BoostSkinsMessageTypes.eventPrizes)];
				for (int grade = 0; grade < points.Length; grade++)
				{
					bool best = grade == points.Length - 1;
					EventReward[] rewards =
					{
						new EventReward(season.SeasonId, points[grade], RewardType.Currency, best ? DataModelConstants.Asc : DataModelConstants.Iso8, best ? 20 : 100 + 200 * grade),
						new EventReward(season.SeasonId, points[grade], best ? RewardType.Suit : RewardType.CurrencyItem, best ? prize : "be_refill", best ? 1 : 1 + 2 * grade),
					};
					foreach (EventReward reward in rewards)
					{
						m.EventRewardList.Add(reward);
						foreach (Tier tier in m.Tiers.Values)
						{
							m.EventLeaderboardRewardList.Add(new EventLeaderboardReward(season.SeasonId, tier.TierId, minRanks[grade], reward.RewardType, reward.RewardId, reward.RewardValue)
							{
								MaxRank = maxRanks[grade],
							});
						}
					}
				}
			}
		}
	}
}
