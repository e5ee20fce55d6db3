/*
 * Holds one selectable event-point range; ChangeRange stores the inclusive bounds and labels both
 * toggle states with the minimum, so 500 shows as "500+".
 */
using UnityEngine;

public class EventRewardRangeEntry : MonoBehaviour {
  public int rowIndex;
  public UILabel onLabel;
  public UILabel offLabel;

  public int minRange;
  public int maxRange;

  public void ChangeRange(int localMinRange, int localMaxRange) {
    maxRange = localMaxRange;
    minRange = localMinRange;

    if (onLabel != null) {
      onLabel.text = minRange.ToString() + "+";
    }
    if (offLabel != null) {
      offLabel.text = minRange.ToString() + "+";
    }
  }
}
