/*
 * Maps a character class to a template GameObject assigned in the editor; a class whose template
 * field is unset, or any class with no case here, falls back to the unknown template.
 */
using TaltaDor.DataModel;
using UnityEngine;

public class CharacterClassLookup : MonoBehaviour
{
    public GameObject unknown;
    public GameObject bruiser;
    public GameObject blaster;
    public GameObject tactitian;
    public GameObject generalist;

    public GameObject TemplateFor(CharacterClass it)
    {
        switch (it)
        {
        case TaltaDor.DataModel.CharacterClass.Blaster:
            if (this.blaster != null)
            {
                return this.blaster;
            }
            break;

        case TaltaDor.DataModel.CharacterClass.Bruiser:
            if (this.bruiser != null)
            {
                return this.bruiser;
            }
            break;

        case TaltaDor.DataModel.CharacterClass.Tactician:
            if (this.tactitian != null)
            {
                return this.tactitian;
            }
            break;

        case TaltaDor.DataModel.CharacterClass.Generalist:
            if (this.generalist != null)
            {
                return this.generalist;
            }
            break;
        }
        // Reached for unlisted classes and for listed ones whose field is null; it returns null
        // too if unknown itself is unset.
        return this.unknown;
    }
}
