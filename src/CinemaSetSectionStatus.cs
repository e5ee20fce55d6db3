/*
 * Tells the CinemaManager that a named section starts or ends. Run calls StartSection for Start
 * and EndSection for any other status, passing sectionId.
 */
using System;
using System.Collections;

using Holoville.HOTween;
using TaltaDor.DataModel;

/// <summary>
/// Signals that the tutorial should start or end.
/// </summary>
public class CinemaSetSectionStatus : CinemaAction
{
    public
    enum SectionStatus
    {
        Start,
        End
    }

    public
    string sectionId = string.Empty;
    
    public
    SectionStatus newStatus;
    
    void Start()
    {
        if (String.IsNullOrEmpty(sectionId))
        {
            Log.Error("{0} '{1}' must have a Section id", GetType().Name, name);
        }
    }
    
    public
    override IEnumerator Run()
    {
        // Start only logs a missing id. Here an empty id ends the action without contacting
        // CinemaManager.
        if (String.IsNullOrEmpty(sectionId))
        {
            yield break;
        }
        
        if (newStatus == SectionStatus.Start)
        {
            CinemaManager.Instance.StartSection(sectionId);
        }
        else
        {
            CinemaManager.Instance.EndSection(sectionId);
        }
    }
}
