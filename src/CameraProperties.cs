/*
 * Logs the attached camera's position and forward vector, then builds a lamp direction by
 * mirroring forward across the horizontal plane, plus a horizontal tangent and a perpendicular
 * binormal, and logs every component.
 */
using UnityEngine;

public class CameraProperties : MonoBehaviour
{
	
	// Use this for initialization
	void Start () 
	{
		Log.Debug("Camera position x = " + camera.transform.position.x );
		Log.Debug("Camera position y = " + camera.transform.position.y );
		Log.Debug("Camera position z = " + camera.transform.position.z );
		
		Log.Debug("Camera forward x = " + camera.transform.forward.x );
		Log.Debug("Camera forward y = " + camera.transform.forward.y );
		Log.Debug("Camera forward z = " + camera.transform.forward.z );
		
		// Reflecting about the up normal flips only the sign of y, so a forward of (0, -0.5, 0.87)
		// gives (0, 0.5, 0.87).
		Vector3 lampDir = Vector3.Reflect(camera.transform.forward, Vector3.up);
		Vector3 tangentDir = Vector3.Normalize(new Vector3(lampDir.x, 0, lampDir.z));
		// Up crossed with a tangent of (0, 0, 1) gives (1, 0, 0).
		Vector3 binormalDir = Vector3.Normalize(Vector3.Cross(Vector3.up, tangentDir));
		
		Log.Debug("Lamp direction x = " + lampDir.x);
		Log.Debug("Lamp direction y = " + lampDir.y);
		Log.Debug("Lamp direction z = " + lampDir.z);
		
		Log.Debug("Tangent direction x = " + tangentDir.x);
		Log.Debug("Tangent direction y = " + tangentDir.y);
		Log.Debug("Tangent direction z = " + tangentDir.z);
		
		Log.Debug("Binormal direction x = " + binormalDir.x);
		Log.Debug("Binormal direction y = " + binormalDir.y);
		Log.Debug("Binormal direction z = " + binormalDir.z);
	}

}
