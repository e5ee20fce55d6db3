/*
 * Lets UI buttons cycle four camera settings through fixed preset lists and then reframes the
 * camera on the world origin. Start builds the property table and applies it once. Each toggle
 * handler looks up a property by name, advances that property's index with wraparound, and calls
 * SetProperties. SetProperties refreshes the on-screen text and recomputes the camera's rotation,
 * field of view and distance from the current values. The labels and values arrays are matched to
 * the table by position, so their inspector order must follow the table order.
 */
using UnityEngine;

public class CameraTester : MonoBehaviour
{
    public Camera currentCamera;

    /// <summary>
    /// Both arrays run parallel to cameraTesterProperties. Extra entries are left untouched, and
    /// properties past the end of a shorter array get no text.
    /// </summary>
    public UILabel[] labels;
    public UILabel[] values;

    /// <summary>
    /// This is a value type. Changes must go through the array element, as in
    /// cameraTesterProperties[i].IncrementIndex(), because calling IncrementIndex on a copied local
    /// would advance only the copy.
    /// </summary>
    struct CameraTesterProperty
    {
        public string labelText;
        public string propertyName;
        public float[] values;
        public int defaultIndex;
        private int currentIndex;

        public CameraTesterProperty( string newLabelText, string newPropertyName, float[] newValues, int newDefaultIndex)
        {
            labelText = newLabelText;
            propertyName = newPropertyName;
            // Copies the caller's array element by element, so later edits to that array do not
            // change this property's value list.
            values = new float[newValues.Length];
            for (int i = 0; i < newValues.Length; ++i)
                values[i] = newValues[i];
            defaultIndex = newDefaultIndex;
            // defaultIndex must lie inside values, or GetValue throws IndexOutOfRangeException.
            currentIndex = defaultIndex;
        }

        public void IncrementIndex()
        {
            currentIndex++;
            // Wraps around. For the down angle, index 10 (80) goes back to index 0 (10).
            if (currentIndex >= values.Length)
                currentIndex = 0;
        }

        public int GetIndex()
        {
            return currentIndex;
        }

        public float GetValue()
        {
            return values[currentIndex];
        }
    };

    private CameraTesterProperty[] cameraTesterProperties;

	// Use this for initialization
    void Start()
    {
        // The default indices give a starting down angle of 55, azimuth 30, FOV 45 and view width
        // 20.
        cameraTesterProperties = new CameraTesterProperty[]{new CameraTesterProperty("Camera down angle", "DownAngle", new float[]{10.0f, 20.0f, 30.0f, 35.0f, 40.0f, 45.0f, 50.0f, 55.0f, 60.0f, 75.0f, 80.0f}, 7), 
                                                            new CameraTesterProperty("Camera azimuth angle", "AzimuthAngle", new float[]{20.0f, 30.0f, 35.0f, 40.0f, 45.0f, 50.0f, 55.0f, 60.0f, 70.0f}, 1),
                                                            new CameraTesterProperty("Camera FOV", "FieldOfView", new float[]{15.0f, 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 45.0f, 50.0f, 55.0f, 60.0f, 65.0f, 70.0f, 75.0f, 80.0f}, 6),
                                                            new CameraTesterProperty("View width", "ViewWidth", new float[]{5.0f, 10.0f, 15.0f, 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 45.0f, 50.0f}, 3)};
        SetProperties();
    }

    private int GetCameraPropertyIndex(string propertyName)
    {
        for (int i = 0; i < cameraTesterProperties.Length; ++i)
        {
            if (cameraTesterProperties[i].propertyName == propertyName)
            {
                return i;
            }
        }
        // An unknown name falls back to index 0, so a misspelled name toggles the down angle
        // entry.
        return 0;
    }

    public void OnToggleDownAngle()
    {
        OnToggleProperty("DownAngle");
    }

    public void OnToggleAzimuthAngle()
    {
        OnToggleProperty("AzimuthAngle");
    }

    public void OnToggleFieldOfView()
    {
        OnToggleProperty("FieldOfView");
    }

    public void OnToggleViewWidth()
    {
        OnToggleProperty("ViewWidth");
    }

    public void OnToggleProperty(string propertyName)
    {
        int propertyIndex = GetCameraPropertyIndex(propertyName);
        cameraTesterProperties[propertyIndex].IncrementIndex();
        SetProperties();
    }

    private void SetProperties()
    {
        // Mathf.Min bounds each loop by the shorter of the two arrays.
        for (int i = 0; i < Mathf.Min(cameraTesterProperties.Length, labels.Length); ++i)
        {
            labels[i].text = cameraTesterProperties[i].labelText;
        }

        for (int i = 0; i < Mathf.Min(cameraTesterProperties.Length, values.Length); ++i)
        {
            values[i].text = cameraTesterProperties[i].GetValue().ToString();
        }

        // These fallbacks apply only when a property name is missing from the table.
        float downAngle = 45.0f;
        float azimuthAngle = 30.0f;
        float fov = 45.0f;
        float viewWidth = 10.0f;
        for (int i = 0; i < cameraTesterProperties.Length; ++i)
        {
            switch (cameraTesterProperties[i].propertyName)
            {
                case "DownAngle":
                    downAngle = cameraTesterProperties[i].GetValue();
                    break;
                case "AzimuthAngle":
                    azimuthAngle = cameraTesterProperties[i].GetValue();
                    break;
                case "FieldOfView":
                    fov = cameraTesterProperties[i].GetValue();
                    break;
                case "ViewWidth":
                    viewWidth = cameraTesterProperties[i].GetValue();
                    break;
            }
        }

        Vector3 downAndAzimuthAngle = new Vector3(downAngle, azimuthAngle, 0);
        float finalWidth = viewWidth;
        // The visible height comes from the width and the aspect ratio. With width 20 and aspect
        // 16:9, the height is 11.25. Half of 11.25 divided by tan(22.5°) gives a distance of about
        // 13.58.
        float finalHeight = finalWidth / currentCamera.aspect;
        float halfFov = 0.5f * fov * Mathf.Deg2Rad;
        float cameraDistanceFromOrigin = 0.5f * finalHeight / Mathf.Tan(halfFov);
        Vector3 finalTargetPosition = new Vector3(0, 0, 0);

        currentCamera.fieldOfView = fov;
        // The Euler X component pitches the camera down and the Y component turns it about the
        // vertical axis.
        currentCamera.transform.rotation = Quaternion.Euler(downAndAzimuthAngle);
        // Rotation is set first so that transform.forward already points along the new view. The
        // camera then backs off from the origin along that direction, which keeps the origin at
        // the centre of the screen.
        currentCamera.transform.position = finalTargetPosition - (cameraDistanceFromOrigin * currentCamera.transform.forward);
        Log.Debug("Camera down angle = " + downAngle);
        Log.Debug("Camera azimuth angle = " + azimuthAngle);
        Log.Debug("Camera field of view = " + fov);
        Log.Debug("Camera distance = " + cameraDistanceFromOrigin);
        Log.Debug("Camera distance x = " + -cameraDistanceFromOrigin*currentCamera.transform.forward.x);
        Log.Debug("Camera distance y = " + -cameraDistanceFromOrigin * currentCamera.transform.forward.y);
        Log.Debug("Camera distance z = " + -cameraDistanceFromOrigin * currentCamera.transform.forward.z);
    }
}
