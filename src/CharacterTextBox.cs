/*
 * Shows a character suit's icon on the attached sprite proxy: ShowImage looks the suit id up in
 * the model's skin table and passes that skin's Icon to the proxy. It logs and stops when the
 * proxy reference or the skin is missing.
 */
using UnityEngine;
using TaltaDor.DataModel;

/// <summary>
/// Character text box.
/// </summary>
public class CharacterTextBox : MonoBehaviour
{
    public
    UISpriteProxy image;

    public 
    UILabel title;

    public
    UILabel message;
    
    public
    void ShowImage(string suitId)
    {
        // An empty or null id is ignored quietly, with no log.
        if (string.IsNullOrEmpty(suitId))
        {
            return;
        }

        if (image == null)
        {
            Log.Error("{0} '{1}' needs a {2} component reference", 
                      GetType().Name, name, typeof(UISpriteProxy).Name);

            return;
        }
        
        CharacterSkin skin;
        Model.Instance.Skins.TryGetValue(suitId, out skin);

        if (skin == null)
        {
            Log.Error("{0} '{1}' couldn't find suit for id '{2}'",
                      GetType().Name, name, suitId);

            return;
        }

        image.ChangeAsset(skin.Icon);
    }
}
