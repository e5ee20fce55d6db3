/*
 * Opens the debug menu when the device is shaken while verbose errors are enabled. FixedUpdate
 * subtracts a slowly updated average from each accelerometer reading and compares the squared
 * remainder with the squared threshold. A flag and a five-second coroutine allow only one opening
 * per window.
 */
using UnityEngine;
using System.Collections;

public class DebugPanelAccess : MonoBehaviour {
    private Vector3 lowPassValue = Vector3.zero;
    private float lowPassFilterFactor;
    public float accelerometerUpdatesPerSecond = 60f;
    public float lowPassKernelWidthInSeconds = 1f;
    public float shakeDetectionThreshold = 2f;
  
    private Vector3 acceleration;
    private Vector3 deltaAcceleration;
    
    private bool pushed;

    [System.Diagnostics.Conditional("ASSERT")]
    void Start() {
        // With the defaults this is 1 / 60 / 1 ≈ 0.0167, so each fixed step moves the average
        // about one sixtieth of the way toward the new reading.
        lowPassFilterFactor = 1f / accelerometerUpdatesPerSecond / lowPassKernelWidthInSeconds;
        // The threshold is squared so it can be compared with sqrMagnitude; if Start ran again,
        // the value would be squared a second time.
        shakeDetectionThreshold *= shakeDetectionThreshold;
        lowPassValue = Input.acceleration;
        pushed = false;
    }

    [System.Diagnostics.Conditional("ASSERT")]
    void FixedUpdate() {
        if(!AppConfig.verboseErrors) return;
        
        acceleration = Input.acceleration;

        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        deltaAcceleration = acceleration - lowPassValue;
        // With the default threshold of 2, a deviation of magnitude 2 or more opens the menu,
        // unless pushed is still set.
        if(deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold && !pushed) {
            pushed = true;
            StartCoroutine(Reset());
            DebugBaseController.ShowDebugMenu();
        }
    }

    IEnumerator Reset() {
        yield return new WaitForSeconds(5f);
        pushed = false;
    }

    IEnumerator ShowValues() {
        var wait = new WaitForSeconds(1f);
        for(;;) {
            yield return wait;
            Log.Debug("DebugPanelAccess acceleration magnitude: {0}",deltaAcceleration.magnitude);
        }
    }
}
