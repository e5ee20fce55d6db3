using UnityEngine;

public class AdvancedShaderTester : MonoBehaviour
{
    public GameObject refractiveGlassObject;

    private float timeToSwitch = 5.0f;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
        timeToSwitch -= Time.deltaTime;
        // The glass object flips between active and inactive every five seconds. The timer resets
        // to a full five seconds, and any overshoot is not carried over.
        if (timeToSwitch <= 0.0f)
        {
            refractiveGlassObject.SetActive(!refractiveGlassObject.activeSelf);
            timeToSwitch = 5.0f;
        }
	}
}
