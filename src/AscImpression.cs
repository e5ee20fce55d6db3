using UnityEngine;

/// <summary>
/// Makes a single ASC impression report during onenable.
/// If want this object to only send reports once, then make this object an UI object on its own
/// and not a child of an UI object that has disable and enable.
/// </summary>
public class AscImpression : MonoBehaviour
{
        public string screenName;
        public string buttonName;
        /// <summary>
        /// This flag only gates SetItems. OnEnable reports on every enable whether or not a report
        /// was already sent.
        /// </summary>
        private bool analyticsReported = false;

        void Awake()
        {
                analyticsReported = false;
        }

        public void SetItems(string newScreenName, string newButtonName = "")
        {
                screenName = newScreenName;

                // An empty button name keeps the previous one, so a screen can be renamed without
                // losing its button.
                if (!string.IsNullOrEmpty(newButtonName))
                {
                        buttonName = newButtonName;
                }

                // Reports right away if nothing has been sent yet. After one report, a later
                // SetItems call doesn't report again until the next enable.
                if (!analyticsReported)
                {
                        OnEnable();
                }
        }

        private void OnEnable()
        {
                // Both names and the analytics instance are required. If any is missing the flag
                // stays false, so a later SetItems can still send the report.
                if (!string.IsNullOrEmpty(screenName) && !string.IsNullOrEmpty(buttonName) &&
                    AnalyticsReporting.Instance != null)
                {
                        AnalyticsReporting.Instance.ASCImpressionEvent(screenName, buttonName);
                        analyticsReported = true;
                }
        }
}
