/*
 * Writes the object's world x and z position into its TextMesh every frame, as a pair in
 * parentheses.
 */
using UnityEngine;

[RequireComponent (typeof (TextMesh))]
public class CoordVisUpdater : MonoBehaviour {

    private const string formatString = "({0}, {1})";
    private TextMesh textMesh;

    void Start ()
    {
        this.textMesh = this.GetComponent<TextMesh>();
    }

    void Update ()
    {
        this.textMesh.text = string.Format(formatString, this.transform.position.x, this.transform.position.z);
    }
}
