/*
 * On wake, replaces the header, date and content label text with the translation it keys.
 */
using UnityEngine;

public class AnnounceController : MonoBehaviour {
    public UILabel header;
    public UILabel date;
    public UILabel content;

    void Awake() {
        TranslateScene ts = PerSceneSingleton<TranslateScene>.Instance;
        header.text = ts.Get(header.text);
        date.text = ts.Get(date.text);
        content.text = ts.Get(content.text);
    }
}
