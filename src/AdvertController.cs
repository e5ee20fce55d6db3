/*
 * Localizes this screen's labels once, when the object wakes. The text each label holds in the
 * scene is used as a translation key and replaced by what the scene's TranslateScene returns for
 * it. The footer is handled last and separately, because its translated text also takes the
 * player's id.
 */
using UnityEngine;

public class AdvertController : MonoBehaviour {

    public UILabel headline;
    public UILabel footer;
    public UILabel feedback;
    public UILabel feedbackDescription;
    public UILabel faq;
    public UILabel faqDescription;
    public UILabel customerSupport;
    public UILabel customerSupportDescription;
    public UILabel termsOfUser;
    public UILabel policy;

	// Use this for initialization
	void Awake () {
        headline.text = PerSceneSingleton<TranslateScene>.Instance.Get(headline.text);
        feedback.text = PerSceneSingleton<TranslateScene>.Instance.Get(feedback.text);
        feedbackDescription.text = PerSceneSingleton<TranslateScene>.Instance.Get(feedbackDescription.text);
        faq.text = PerSceneSingleton<TranslateScene>.Instance.Get(faq.text);
        faqDescription.text = PerSceneSingleton<TranslateScene>.Instance.Get(faqDescription.text);
        customerSupport.text = PerSceneSingleton<TranslateScene>.Instance.Get(customerSupport.text);
        customerSupportDescription.text = PerSceneSingleton<TranslateScene>.Instance.Get(customerSupportDescription.text);
        termsOfUser.text = PerSceneSingleton<TranslateScene>.Instance.Get(termsOfUser.text);
        policy.text = PerSceneSingleton<TranslateScene>.Instance.Get(policy.text);

        // The footer's translated text is a format string, and the current player's id fills its
        // {0}. This means the session's user profile must already exist when Awake runs.
        footer.text = string.Format(PerSceneSingleton<TranslateScene>.Instance.Get(footer.text),
            Singleton<SessionManager>.Instance.UserProfile.PlayerId.ToString());
	}
}
