/*
 * Sends diagnostic data through the CrittercismAndroid calls. In Awake it subscribes to Log
 * message callbacks and to SessionManager's ProfileUpdated event, so only messages and updates
 * raised after that point are captured. Error-level log messages become breadcrumbs, and each
 * profile update writes player, currency, character and squad details as breadcrumbs. The static
 * helpers each wrap one plugin call, and a static flag shared by every update decides when the
 * shared-data values are also written.
 */
using UnityEngine;
using System.Collections.Generic;
using TaltaDor.Profile;

using StatusCode = StartupManager.SharedDataKey;
using TaltaDor.DataModel;

public class CrittercismManager : Singleton<CrittercismManager>
{
    private static readonly bool showEditorDebugMessages = false;

    private void Awake()
    {
        Log.MessageCallbacks += MessageCallback;

        Singleton<SessionManager>.Instance.ProfileUpdated += OnProfileUpdated;
    }

    private void MessageCallback(Log.Level level, object[] args)
    {
        // Only Error-level messages are forwarded, and string.Format throws if
        // AppConfig.deviceLogFormat refers to more arguments than args holds.
        if (level == Log.Level.Error)
        {
            string combinedMessages = string.Format(AppConfig.deviceLogFormat, args);

            LeaveBreadcrumb(combinedMessages);
        }
    }

    //send the username to Crittercism
    public static void SetUsername(string username)
    {
        CrittercismAndroid.SetUsername(username);
    }

    //send a breadcrumbs to Crittercism
    public static void LeaveBreadcrumb(string breadcrumb)
    {
        CrittercismAndroid.LeaveBreadcrumb(breadcrumb);
    }

    public static void SetValue(string value, string key)
    {
        // The plugin takes parallel key and value arrays; each holds one element here, so one pair
        // is sent per call.
        string[] values = new string[] { value };
        string[] keys = new string[] { key };
        CrittercismAndroid.SetMetadata(keys, values);
    }

    //Send caught Exception to Crittercism
    public static void LogHandledException(string message)
    {
        CrittercismAndroid.LogHandledException(new System.Exception(message));
    }

    public static void SetMetadata()
    {
        // Only these nine keys are sent as metadata, whereas LeaveMetadataBreadcrumbs walks every
        // SharedDataKey.
        StatusCode[] statusCodes = new StatusCode[]{
            StatusCode.GamerTag,
            StatusCode.ClientVersion,
            StatusCode.DataModelVersion,
            StatusCode.AssetsVersion,
            StatusCode.DataModelUrl,
            StatusCode.WarehouseVersion,
            StatusCode.ServerVersion,
            StatusCode.BuildDate,
            StatusCode.BuildHash,
        };
        foreach (var status in statusCodes)
        {
            SetValue(MajorErrorManager.GetValue(status), status.ToString());
        }
    }

    /// <summary>
    /// Static, so it marks the first ProfileUpdated event seen across all instances, not per
    /// instance.
    /// </summary>
    private static bool profileUpdated = false;

    private static void OnProfileUpdated(TaltaDor.Profile.Profile profile)
    {
        LeaveBreadcrumb("MobageId - " + profile.PlayerId);
        LeaveBreadcrumb("GamerTag - " + Singleton<SessionManager>.Instance.GetGamerTag(profile.PlayerId));
        LeaveBreadcrumb("RegistrationDate - " + profile.RegistrationDate);
        LeaveBreadcrumb("EventPoints - " + profile.EventPoints);

        // Division details are skipped when DivisionInfo is null.
        if (profile.DivisionInfo != null)
        {
            LeaveBreadcrumb("Division info: season " + profile.DivisionInfo.SeasonId + " / tier " +
                profile.DivisionInfo.TierId + " / " + profile.DivisionInfo.DivisionId);
        }

        LeaveBreadcrumb("Currencies:");
        foreach (KeyValuePair<string, CurrencyValue> cur in profile.Currencies)
        {
            LeaveBreadcrumb("-- " + cur.Key + " - " + cur.Value);
        }

        LeaveBreadcrumb("Character states:");
        foreach (KeyValuePair<string, TaltaDor.Profile.CharacterState> charState in profile.Characters)
        {
            LeaveBreadcrumb("-- Character " + charState.Key);
            LeaveBreadcrumb("---- id - " + charState.Value.CharacterId + " / skin - " + charState.Value.ActiveSkinId);
            // Skill ids are joined with commas, for example "[a,b]", or "[]" for an empty list.
            LeaveBreadcrumb("---- skills - [" + string.Join(",", charState.Value.ActiveSkillIds.ToArray()) + "]");
            LeaveBreadcrumb("---- xp - " + charState.Value.Experience + " / maxlev - " + charState.Value.MaxLevel);
        }
        LeaveBreadcrumb("Squad:");
        foreach (string charId in profile.Squad)
        {
            LeaveBreadcrumb("-- " + charId);
        }

        if (profileUpdated)
        {
            // this will use server values, so do it on the second and following ProfileUpdated events
            LeaveMetadataBreadcrumbs();
        }
        else
        {
            // The first event only sets the flag, so shared-data breadcrumbs start with the second
            // update.
            profileUpdated = true;
        }
    }

    /**
     * Write values that are used by metadata session correlation stored in the x-crittercism headers,
     * to Crittercism as break crumbs
     */
    public static void LeaveMetadataBreadcrumbs()
    {
        // Every member of the enum is written, so a key added to SharedDataKey is included with no
        // change here.
        foreach (StartupManager.SharedDataKey value in System.Enum.GetValues(typeof(StartupManager.SharedDataKey)))
        {
            LeaveBreadcrumb(value.ToString() + " = " + MajorErrorManager.GetValue(value));
        }
    }
}
