using UnityEngine;
using BridaFen;

public static class Regeneration {

  /// <summary>
  /// Timestamps count this many units per second, so 1000 means milliseconds.
  /// </summary>
  public static long kSecondsScale = 1000;

  public enum RechargeRequest {
    next, // recharge to next point
    max, // recharge to max
  };

  /// <summary>
  /// Gets the current actual value of any recharging stat that's stored as a
  /// value and last use time. Probably arrived at the value in the past many
  /// seconds, so update the actual value to valid before presenting to users!
  ///
  /// If the regeneration rate is not spendable (like a rate that includes a time), use
  /// the other overload.
  /// </summary>
  /// <returns>The up to date value given revalidation to now.</returns>
  /// <param name="storedValue">The innate stored amount, which will update to the correct Value for storedLastUse.</param>
  /// <param name="storedLastUse">The last stored time value.</param>
  /// <param name="timeNow">The same currency clock, usually FindTime.Object.Now().</param>
  /// <param name="maxRecharge">The max that can be considered available, even if the time
  /// since the last update is higher.</param>
  /// <param name="rechargeRate">The time duration elapsed necessary (in scaled seconds) to
  /// restore one Value.</param>
  public static int GetCurrentValue(int storedValue, Timestamp storedLastUse, Timestamp timeNow,
                                    int maxRecharge, int rechargeRate, long timeScale) {
    // Nothing to do.
    if (storedValue >= maxRecharge)
      return storedValue;

    // Can't do a thing without a basis of comparison.
    if (!storedLastUse.isValid)
      return storedValue;

    if (!timeNow.isValid)
      return storedValue;

    if (timeScale == 0)
      return storedValue;

    if (rechargeRate == 0)
      return storedValue;

    // Whole seconds only; for example 7500 units at scale 1000 gives 7 seconds.
    int elapsedSeconds = (int)((timeNow.Value - storedLastUse.Value) / timeScale); // Use int division so the remainder is kept since storedLastUse last updated
    // Each rechargeRate seconds restores one point; stored 2, 7 seconds, rate 3 gives 4, clamped
    // to maxRecharge.
    int available = storedValue + (elapsedSeconds / rechargeRate);
    if (available > maxRecharge)
      available = maxRecharge;
    return available;
  }

  /// <summary>
  /// How much more time until we can call GetCurrentValue and get any value
  /// greater.
  /// </summary>
  /// <returns>The time time until .GetCurrentValue(...) > storedValue, or 0 if !valid.</returns>
  /// <param name="upToMax">next to recharged only one stored value, max to recharge to the max.</param>
  /// <param name="storedValue">The innate stored amount, which will update to the correct Value for storedLastUse.</param>
  /// <param name="storedLastUse">The last stored time value.</param>
  /// <param name="timeNow">The same currency clock, usually FindTime.Object.Now().</param>
  /// <param name="maxRecharge">The max that can be considered available, even if the time
  /// since the last update is higher.</param>
  /// <param name="rechargeRate">The time duration elapsed necessary (in scaled seconds) to
  /// restore one Value.</param>
  public static int TimeToRecharge(RechargeRequest upToMax,
                                   int storedValue, Timestamp storedLastUse, Timestamp timeNow,
                                   int maxRecharge, int rechargeRate, long timeScale) {
    if (rechargeRate == 0)
      return 0;

    // No point, already satisifed.
    int currentValue = GetCurrentValue(storedValue, storedLastUse, timeNow, maxRecharge, rechargeRate, timeScale);
    if (currentValue >= maxRecharge)
      return 0;

    // Subtract off the scale, since we can't wait a fraction of a second.
    int elapsedSeconds = (int)((timeNow.Value - storedLastUse.Value) / timeScale); // Use int division so the remainder is kept since storedLastUse last updated
    // Seconds until the next point; with rate 3 and 7 seconds elapsed, 3 - 1 = 2.
    int kReturn = rechargeRate - (elapsedSeconds % rechargeRate);
    if (upToMax == RechargeRequest.max)
      kReturn += (maxRecharge - currentValue - 1) * rechargeRate;
    return kReturn;
  }

  /// <summary>
  /// Perform the math to spend some value of a regenerating value. If we try to spend
  /// too much, fail without altering any value.
  /// </summary>
  /// <returns>The value.</returns>
  /// <param name="amountToUse">How much to consume.</param>
  /// <param name="storedValue">Stored value.</param>
  /// <param name="storedLastUse">Stored last use.</param>
  /// <param name="timeNow">Time now.</param>
  /// <param name="maxRecharge">Max recharge.</param>
  /// <param name="rechargeRate">Recharge rate.</param>
  /// <param name="timeScale">Time scale.</param>
  public static bool SpendValue(int amountToUse, ref int storedValue, ref Timestamp storedLastUse, 
                                Timestamp timeNow, int maxRecharge, int rechargeRate, long timeScale) {
    // Update to be accurate.
    int availableAmount = GetCurrentValue(storedValue, storedLastUse, timeNow, maxRecharge, rechargeRate, timeScale);

    // Can't consume from a single user attempt more than has been recharged.
    if (amountToUse > availableAmount)
      return false;

    if (!timeNow.isValid)
      return false;

    // If we're under the cap, use any extra time.
    Timestamp lastUse = storedLastUse;
    // Spending restarts the clock at now; at or above the cap no partial time carries over.
    storedLastUse = timeNow;
    if (availableAmount < maxRecharge) {
      if (!storedLastUse.isValid)
        return false;

      // Backwards update, hang onto the partial seconds.
      if (rechargeRate != 0 && timeScale != 0 && lastUse.isValid) {
        int elapsedSeconds = (int)((timeNow.Value - lastUse.Value) / timeScale); // Use int division so the remainder is kept since storedLastUse last updated
        // Moves the last-use time back by the unused seconds so partial progress is kept; 7
        // seconds at rate 3 moves it back 1 second.
        storedLastUse.Value -= (elapsedSeconds % rechargeRate) * timeScale;
      }
    }

    // Update the amount
    availableAmount -= amountToUse;
    // The refilled points are folded into storedValue, which is why lastUse must move to now in
    // the same call.
    storedValue = availableAmount;
    return true;
  }
  #region Proxies
  /// <summary>
  /// Proxies authority Now to GetCurrentValue. These are less accurate than if we
  /// had a running view of Now, so use them when there are not grant stakes on
  /// accuracy and frequency; there is no reason to attempt stacking these calls.
  /// </summary>
  /// <returns>The current value.</returns>
  /// <param name="storedValue">Stored value.</param>
  /// <param name="storedLastUse">Stored last use.</param>
  /// <param name="maxRecharge">Max recharge.</param>
  /// <param name="rechargeRate">Recharge rate.</param>
  public static int GetCurrentValue(int storedValue, Timestamp storedLastUse, int maxRecharge, int rechargeRate) {
    // Uses lobby server time with millisecond scale, so stored timestamps must come from that same
    // clock.
    return GetCurrentValue(storedValue, storedLastUse, Singleton<SessionManager>.Instance.LobbyServerTime.Now(), maxRecharge, rechargeRate, kSecondsScale);
  }

  public static int TimeToRecharge(RechargeRequest upToMax, int storedValue, Timestamp storedLastUse, int maxRecharge, int rechargeRate) {
    return TimeToRecharge(upToMax, storedValue, storedLastUse, Singleton<SessionManager>.Instance.LobbyServerTime.Now(), maxRecharge, rechargeRate, kSecondsScale);
  }

  public static bool SpendValue
  (int amountToUse, ref int storedValue, ref Timestamp storedLastUse, int maxRecharge, int rechargeRate) {
    return SpendValue(amountToUse, ref storedValue, ref storedLastUse, Singleton<SessionManager>.Instance.LobbyServerTime.Now(), maxRecharge, rechargeRate, kSecondsScale);
  }
  #endregion
}
