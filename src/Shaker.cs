/*
 * Jitters the target's position by a random offset each frame for durationSeconds after ShakeIt.
 * The offset range shrinks linearly from magnitude toward zero.
 */
using System;
using UnityEngine;

public class Shaker : MonoBehaviour{
	public Transform target;
	public float durationSeconds;
	public float magnitude;
	
	private float _currentMag;
	private float _decayRate;
	private float _elapsed;
	private Vector3 _shakeOffset;
	
	void Update () 
	{
		if(_elapsed < durationSeconds)
		{
			_elapsed += Time.deltaTime;
			_currentMag -= _decayRate * Time.deltaTime;
			
			// The previous offset is removed before a new one is added, so the random offsets do
			// not build up.
			target.position -= _shakeOffset;
			
			_shakeOffset = new Vector3(UnityEngine.Random.Range(-_currentMag, _currentMag), UnityEngine.Random.Range(-_currentMag, _currentMag), UnityEngine.Random.Range(-_currentMag, _currentMag));
			
			target.position += _shakeOffset;
		}
	}


	public void ShakeIt()
	{
		_currentMag = magnitude;
		// For example, a magnitude of 0.5 over 2 seconds decays by 0.25 per second.
		_decayRate = magnitude / durationSeconds;
		_elapsed = 0;
	}
}
