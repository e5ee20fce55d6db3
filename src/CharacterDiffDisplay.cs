/*
 * Shows, on a set of labels, how each chosen stat differs between two states of a character.
 * SetCharacter first forwards the same call to an optional child display. For each entry it
 * formats the old and new values with a localized template and hides the entry when both print the
 * same; otherwise it writes the signed difference. Tables under this object are repositioned last,
 * since hiding entries changes their layout.
 */
using UnityEngine;
using TaltaDor.Common;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class CharacterDiffDisplay : MonoBehaviour
{
    /// <summary>
    /// Sets how an entry reacts when its stat prints the same before and after. Never keeps it
    /// shown, Self hides the label's own object, and Parent hides the label's parent.
    /// </summary>
    public enum HideHint
    {
        Never,
        Self,
        Parent
    }

    [System.Serializable]
    public class StatEntry
    {
        public UILabel label;
        public DisplayedCharacterStat key;
        public HideHint hideHint;
    }

    public CharacterDiffDisplay childDisplay;

    public StatEntry[] statsLabels;

    public void SetCharacter( CharacterId characterId, CharacterState oldState, CharacterState newState )
    {
        if ( childDisplay != null )
        {
            childDisplay.SetCharacter( characterId, oldState, newState );
        }

        var languages = PerSceneSingleton<TranslateScene>.Instance;

        // try to maintain order
        foreach ( var statEntry in statsLabels )
        {
            if ( statEntry.label == null ) continue;

            float oldStat = oldState.Stat( statEntry.key );
            float newStat = newState.Stat( statEntry.key );

            Transform hideTarget = statEntry.label.transform;
            if ( statEntry.hideHint == HideHint.Parent )
            {
                hideTarget = hideTarget.parent;
            }

            // get the loca for the label
            string label;
            // The lookup key is "stat_" plus the key name converted by CamelCaseToUnderscore; a
            // missing translation falls back to the bare "{0}" template.
            if ( !languages.TryGet( string.Format("stat_{0}", statEntry.key.ToString().CamelCaseToUnderscore()), out label ) )
            {
                label = "{0}";
            }

            // Strings are compared, so a change lost at the template's precision still hides the
            // entry: with "{0:0}", 10.2 and 10.4 both print "10".
            if ( statEntry.hideHint != HideHint.Never && string.Format(label,oldStat) == string.Format(label, newStat) )
            {
                hideTarget.gameObject.SetActive(false);
                continue;
            }

            // Reactivation is needed because an earlier call may have hidden this object.
            hideTarget.gameObject.SetActive(true);

            if ( !languages.TryGet( string.Format("diff_stat_{0}", statEntry.key.ToString().CamelCaseToUnderscore() ), out label ) )
            {
                // Positive differences get a leading plus and negative ones a minus; with this
                // format a difference of exactly zero prints as a lone "+".
                label = "{0:+#;-#}";
            }

            // With the default format, old 10 and new 12 give 2, which prints "+2"; new 8 gives
            // -2, which prints "-2".
            float diffStat = newStat-oldStat;
            SetText(statEntry.label, string.Format(label, diffStat));

        }

        // GetComponentsInChildren without its include-inactive flag returns only tables on active
        // objects.
        foreach ( var child in GetComponentsInChildren<UITable>() )
        {
            child.Reposition();
        }
    }

    private void SetText( UILabel target, params object[] text )
    {

        if ( target == null ) return;

        // constant labels can have their specifiers lost on intiialization
        if ( !target.text.HasFormatSpecifier() )
        {
            target.text = "{0}";
        }

        target.SetLocalizationParameters( text );
    }
}
