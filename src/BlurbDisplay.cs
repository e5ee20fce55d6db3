/*
 * Fills a blurb panel from one randomly picked blurb index. It uses that index to look up a
 * translated title, a translated message and a preview image. Each is set only if its widget
 * reference is assigned, and all the work runs inside the callback handed to StartupManager.
 */
using TaltaDor.DataModel;
using UnityEngine;

public class BlurbDisplay : MonoBehaviour
{
    public UILabel title;
    public UILabel message;
    public UISpriteProxy PreviewProxy;

    // Use this for initialization
    void Start()
    {
        Singleton<StartupManager>.Instance.Callback(() => {
            Model dataModel = Model.Instance;

            int blurbIndex = dataModel.GetIntSetting(Model.Setting.numBlurbs);
            // The upper bound of the integer Range is exclusive, so for numBlurbs 5 the index is 0
            // through 4.
            blurbIndex = UnityEngine.Random.Range(0, blurbIndex);

            if (title != null)
            {
                string blurbTitle;
                // Keys follow the pattern "blurb_3_title", and a key with no translation leaves
                // the label empty.
                if (!PerSceneSingleton<TranslateScene>.Instance.TryGet("blurb_" + blurbIndex + "_title", out blurbTitle))
                {
                    blurbTitle = string.Empty;
                }
                title.text = blurbTitle;
            }

            if (message != null)
            {
                string blurbMessage;
                if (!PerSceneSingleton<TranslateScene>.Instance.TryGet("blurb_" + blurbIndex + "_message", out blurbMessage))
                {
                    blurbMessage = string.Empty;
                }
                message.text = blurbMessage;
            }

            if (PreviewProxy != null)
            {
                BlurbImageAsset img;
                // BlurbImages is keyed by the same index; an index with no entry takes the model's
                // random image instead.
                if (!dataModel.BlurbImages.TryGetValue(blurbIndex, out img))
                {
                    img = dataModel.RandomBlurbImage;
                }
                PreviewProxy.allowAsync = UISpriteProxy.AllowAsync.Always;
                PreviewProxy.ChangeAsset(img.Sprite, "Assets/Asset Bundles/" + img.Path + ".prefab");
            }
        });
    }
}
