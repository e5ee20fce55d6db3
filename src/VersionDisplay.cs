/*
 * Controls a debug overlay of version and session values, drawn with GUIText on a camera on this
 * object. Start hides the camera and every text. UpdateDisplay shows them again when
 * AppConfig.displayVersionInfo is set and fills each text with eleven values read from
 * MajorErrorManager; otherwise it hides them. UpdateDisplay only acts after Start has found the
 * camera.
 */
using System;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;
using DataModelConstants=TaltaDor.DataModel.DataModelConstants;

public class VersionDisplay : PerSceneSingleton<VersionDisplay> {
	public GUIText[] versionTextArray = new GUIText[0];
	Camera versionCamera;

	void Start() {
		versionCamera = GetComponent<Camera>();
		if (versionCamera != null) {
			versionCamera.enabled = false;
		}

		foreach (GUIText displayText in versionTextArray) {
			if (displayText != null) {
				displayText.enabled = false;
            }
		}
	}

	public void UpdateDisplay() {
		// Nothing happens until Start has found a camera and the first text slot is assigned.
		if (versionCamera == null || versionTextArray[0] == null) {
			return;
        }

		if(AppConfig.displayVersionInfo == false){
			versionCamera.enabled = false;
			foreach( GUIText displayText in versionTextArray ){
				displayText.enabled = false;
			}
			return;
		}
		
		versionCamera.enabled = true;
		foreach( GUIText displayText in versionTextArray ){
			displayText.enabled = true;
			// Every text receives the same string, one line per value.
			displayText.text = 
			String.Format(
				"UserId: {0}\n" +
				"Client: {1}\n" +
				"DataModel: {2}\n" + 
				"AssetBundles: {3}\n" + 
				"Server: {4}\n" +
				"Spec: {5}\n" +
				"BuildHash: {6}\n" +
				"BuildDate: {7}\n" +
                "SeasonId: {8}\n" +
                "TierId: {9}\n" +
                "DivisionId: {10}",
                MajorErrorManager.GetValue(StartupManager.SharedDataKey.UserId),
				MajorErrorManager.GetValue(StartupManager.SharedDataKey.ClientVersion), 
				MajorErrorManager.GetValue(StartupManager.SharedDataKey.DataModelVersion),
				MajorErrorManager.GetValue(StartupManager.SharedDataKey.AssetsVersion),
				MajorErrorManager.GetValue(StartupManager.SharedDataKey.ServerVersion),
                MajorErrorManager.GetValue(StartupManager.SharedDataKey.SpecName),
                MajorErrorManager.GetValue(StartupManager.SharedDataKey.BuildHash),
                MajorErrorManager.GetValue(StartupManager.SharedDataKey.BuildDate),
                MajorErrorManager.GetValue(StartupManager.SharedDataKey.SeasonId),
                MajorErrorManager.GetValue(StartupManager.SharedDataKey.TierId),
                MajorErrorManager.GetValue(StartupManager.SharedDataKey.DivisionId)
			);
		}
	}
}
