using UnityEngine;

public class TierButtonController : MonoBehaviour {
    // Connect to the Leaderboard script
    public LeaderboardRewardDataSource leaderboard;

    // Switch the leaderboard to the pressed tier button.
    public void TierButtonPressed(GameObject go)
    {
        // The button's GameObject name is used as the tier ID.
        leaderboard.TierButtonSwitch(go.name);
    }
}
