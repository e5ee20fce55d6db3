/*
 * Spins this object's local rotation on all three axes at per-axis speeds in degrees per second.
 * Start reads the current Euler angles and picks each speed once, and Update advances, wraps and
 * applies the angles every frame. ResetValues picks new speeds but keeps the current angles, so
 * the object carries on from where it is.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public float xSpinRateMin;
	public float xSpinRateMax;
	public bool randomXDirection;
	public bool randomYDirection;
	/// <summary>
	/// With min and max both 30, the Y speed is always exactly 30 degrees per second unless the
	/// direction flips.
	/// </summary>
	public float ySpinRateMin = 30.0f;
	public float ySpinRateMax = 30.0f;
	public float zSpinRateMin;
	public float zSpinRateMax;
	public bool randomZDirection;
	
	float mXAngle;
	float mYAngle;
	float mZAngle;
	float mXSpinRate;
	float mYSpinRate;
	float mZSpinRate;

	private void Start()
	{
		mXAngle = transform.localRotation.eulerAngles.x;
		mYAngle = transform.localRotation.eulerAngles.y;
		mZAngle = transform.localRotation.eulerAngles.z;
		
		// The speed is picked between min and max, then negated half the time when random
		// direction is on; with min 10 and max 20 the result is between 10 and 20 or between -20
		// and -10.
		mXSpinRate = (randomXDirection ? (Random.value < 0.5f ? 1 : -1) : 1) * Random.Range(xSpinRateMin, xSpinRateMax);
		mYSpinRate = (randomYDirection ? (Random.value < 0.5f ? 1 : -1) : 1) * Random.Range(ySpinRateMin, ySpinRateMax);
		mZSpinRate = (randomZDirection ? (Random.value < 0.5f ? 1 : -1) : 1) * Random.Range(zSpinRateMin, zSpinRateMax);
	}

	private void Update()
	{
		mXAngle += mXSpinRate * Time.deltaTime;
		mYAngle += mYSpinRate * Time.deltaTime;
		mZAngle += mZSpinRate * Time.deltaTime;

		// One wrap per axis per frame: at 90 degrees per second and a 0.02 s frame the angle gains
		// 1.8, so 359 becomes 360.8 and is wrapped to 0.8.
		if (mXAngle >= 360.0f)
		{
			mXAngle -= 360.0f;
		}
		else if (mXAngle < 0.0f)
		{
			mXAngle += 360.0f;
		}

		if (mYAngle >= 360.0f)
		{
			mYAngle -= 360.0f;
		}
		else if (mYAngle < 0.0f)
		{
			mYAngle += 360.0f;
		}

		if (mZAngle >= 360.0f)
		{
			mZAngle -= 360.0f;
		}
		else if (mZAngle < 0.0f)
		{
			mZAngle += 360.0f;
		}

		transform.localRotation = Quaternion.Euler(mXAngle, mYAngle, mZAngle);
	}
	
	public void ResetValues()
	{
		mXSpinRate = (randomXDirection ? (Random.value < 0.5f ? 1 : -1) : 1) * Random.Range(xSpinRateMin, xSpinRateMax);
		mYSpinRate = (randomYDirection ? (Random.value < 0.5f ? 1 : -1) : 1) * Random.Range(ySpinRateMin, ySpinRateMax);
		mZSpinRate = (randomZDirection ? (Random.value < 0.5f ? 1 : -1) : 1) * Random.Range(zSpinRateMin, zSpinRateMax);
	}
}
