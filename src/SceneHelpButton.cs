using UnityEngine;

// This script finds and displays the contents of any #OnHelpButton event found
// on parent controls. Set the public static value="" to inform the user on the
// requested screen.
public class SceneHelpButton : MonoBehaviour {
  #region Public
  public static string value;
  #endregion

  void Start() {
    content.gameObject.SetActive(false);
  }

  void OnClick() {
    // Cleared first so only handlers answering this broadcast set the text; if none answers, the
    // fallback message shows.
    value = null;
    HierarchyExtensions.BroadcastToAll("OnHelpButton");
    if (string.IsNullOrEmpty(value))
      value = "No help is available at this time.";
    content.text = value;
    content.gameObject.SetActive(true);
  }

  #region Editor
  public UILabel content;
  #endregion
}
