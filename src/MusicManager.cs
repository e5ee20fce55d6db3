using UnityEngine;

public class MusicManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    // The object stays active unless music is disabled in the app config.
	    if (!AppConfig.disableMusic) {
            return;
        }
        gameObject.SetActive(false);
	}
}
