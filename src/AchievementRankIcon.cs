/*
 * Shows one of three rank badges for an achievement, where the rank is the achievement's position
 * in its group's tier list in the session data model.
 */
using System.Collections.Generic;
using TaltaDor.DataModel;
using UnityEngine;

public class AchievementRankIcon : MonoBehaviour
{
    public GameObject rankOne;
    public GameObject rankTwo;
    public GameObject rankThree;
    
    public enum Rank { One, Two, Three };
    
    public void SetRank(Rank rank)
    {
        Log.Debug("Setting icon rank {0}", rank);
        // For any of the three enum values, exactly one badge stays active.
        rankOne.SetActive(rank == Rank.One);
        rankTwo.SetActive(rank == Rank.Two);
        rankThree.SetActive(rank == Rank.Three);
    }

    public void SetRankForAchievement(string groupId, string achievementId)
    {
        List<AchievementDefinition> tierList = SessionManager.Instance.DataModel.Achievements[groupId];
        int rank = 0;
        // Counts the entries before the matching id; if none matches, rank ends as the list
        // length, e.g. 3 for a three-tier group, and is rejected below.
        foreach (AchievementDefinition definition in tierList)
        {
            if (definition.AchievementId == achievementId)
                break;
            rank++;
        }
        if (rank < 0 || rank >= 3)
        {
            Log.Warning("Index for {0}/{1} was out of range (got {2})", groupId, achievementId, rank);
            return;
        }
        Log.Debug("Setting icon rank {0} for {1}", (Rank) rank, achievementId);
        SetRank((Rank) rank);
    }

}
