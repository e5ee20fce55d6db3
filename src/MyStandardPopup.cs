using UnityEngine;

// Convenient class to both describe the data model and managed linking it to the UI panel
public class MyStandardPopup: StandardPopupController {
	
	public class Model: StandardPopupDataModel {
	}

    [Tooltip("If set, this sound will play when the popup opens.")]
    public DynamicSoundGroupCreator summonSound;
    [Tooltip("If set, this sound will play when the popup closes.")]
    public DynamicSoundGroupCreator dismissSound;

    public override void Start() {
        base.Start();
        // If a summon sound has been specified, create the sound and play it
        if (summonSound != null) {
            // The sound group must be created under this popup before it can be played by name.
            var instance = AudioManager.CreateInstance(summonSound, this.transform);
            if (instance != null && AudioManager.Instance != null) {
                AudioManager.Instance.PlaySoundPositional(summonSound.name, null);
            }
        }
        if (dismissSound != null) {
            // Created up front so the group already exists when Close plays it.
            AudioManager.CreateInstance(dismissSound, this.transform);
        }
    }

    public override void Close() {
        // The dismiss sound is started before base.Close so it still plays while the popup is
        // being closed.
        if (dismissSound != null && AudioManager.Instance != null) {
            AudioManager.Instance.PlaySoundPositional(dismissSound.name, null);
        }
        base.Close();
    }
}
