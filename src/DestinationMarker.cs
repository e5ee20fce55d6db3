using UnityEngine;

/// <summary>
/// A simple script that holds a reference to a ring display and plays a particle effect.
/// </summary>
public class DestinationMarker : MonoBehaviour
{

	private Animator _anim;
	private ParticleSystem _particles;

	// Use this for initialization
	void Start()
	{
		_anim = GetComponent<Animator>();
		_particles = GetComponentInChildren<ParticleSystem>();
	}

	void OnDestroy()
	{
		_anim = null;
		_particles = null;
	}

	/// <summary>
	/// Each part is optional, so a marker without an animator, particles or sound still works.
	/// </summary>
	public void Show()
	{
		if (_anim != null)
		{
			_anim.SetTrigger("show");
		}

		if (_particles != null)
		{
			_particles.Play();
		}

		var sound = GetComponent<AudioTrigger>();
		if (sound != null)
		{
			sound.Play();
		}
	}

	/// <summary>
	/// Stops the particles only; the ring animation is left as it is.
	/// </summary>
	public void Hide()
	{
		if (_particles != null)
		{
			if (_particles.isPlaying)
			{
				if (_particles != null)
				{
					_particles.Stop();
				}
			}
		}
	}

}
