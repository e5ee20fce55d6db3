/*
 * Copies assigned text to the clipboard via a throwaway TextEditor.
 */
using UnityEngine;

public class ClipboardHelper {
	public static string clipBoard {
		set {
			TextEditor te = new TextEditor ();
			te.content = new GUIContent (value);
			te.SelectAll ();
			te.Copy ();
		}
	}
}
