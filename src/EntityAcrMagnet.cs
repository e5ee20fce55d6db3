using UnityEngine;

/// <summary>
/// A self supervision script to bring unnaturaly embedded
/// models to entity's proper place.
/// </summary>
public class EntityAcrMagnet : MonoBehaviour
{
	/// <summary>
	/// How fast to recover from unnatural embedment.
	/// Configured for a happy medium.
	/// </summary>
	private const float recoverySpeedFactor = 10;


	/// <summary>
	/// Reference to the model rigidbody.
	/// </summary>
	private Rigidbody thisRigidbody;


	/// <summary>
	/// Reference to the model collider.
	/// </summary>
	private Collider thisCollider;
	

	/// <summary>
	/// Reference to the entity present body.
	/// </summary>
	public Transform targetObj;


	/// <summary>
	/// Sets whether to stop colliding with walls or other stuff.
	/// </summary>
	public bool stopColliding;


	void Start()
	{
		thisRigidbody = GetComponentInChildren<Rigidbody>();
		thisCollider = GetComponentInChildren<Collider>();
	}


	void FixedUpdate()
	{
		// While not colliding, the model becomes a trigger and is held exactly on the entity.
		if( stopColliding || EntityManager.Instance.debugNoAcr )
		{
			thisCollider.isTrigger = true;
			transform.position = targetObj.position;

			return;
		}


		thisCollider.isTrigger = false;
		//Push back toward preferred location
		Vector3 vector = ( targetObj.position - transform.position ) * recoverySpeedFactor;
		Vector3 velocity = vector - thisRigidbody.velocity;

		// A velocity change cancels the current velocity, so the body moves at the desired speed
		// regardless of mass.
		thisRigidbody.AddForce( velocity, ForceMode.VelocityChange ); 
	}
}
