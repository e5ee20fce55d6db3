/*
 * While the game status is Playing and stopFollow is false, moves this object toward the player
 * entity's position plus a fixed offset. It can also turn the object to face the player. The
 * offset is fixed in Awake as cameraDistance units back along the attached camera's forward
 * direction.
 */
using UnityEngine;

/// <summary>
/// 보는 방향의 4분의 3에서 카메라를 죽 쫓아다니는 역할
/// </summary>
public class TargetFollower : MonoBehaviour
{
	public Transform target;
	public float moveTightness = 3.0f;
	public float rotationTightness;
	public float cameraDistance = 20.0f;
	public bool shouldRotate;
	public bool stopFollow;
	
	Transform _transform;
	Vector3 _offset;
	
	void Awake()
	{
		_transform = transform;
			
		// Without a Camera component on this object, the offset stays zero and the object follows
		// onto the target's position.
		if (camera)
		{
			// Cache a base offset to apply away from mainCameraPos
			_offset = -cameraDistance * camera.transform.forward;
		}
	}
	
	
	void Update()
	{
		if(Singleton<GameManager>.Instance.CurrentGameStatus == GameManager.GameStatus.Playing && !stopFollow)
		{
			// The target is re-read from the player entity every frame, so a target set in the
			// Inspector is overwritten.
			IntentEntity myEntity = EntityManager.Instance.GetPlayerEntity ();
			if (myEntity != null)
			{
				target = myEntity.transform;
			}
			else
			{
				target = null;
			}
			
			if (target != null)
			{
				// Update position
				if (moveTightness > 0.0f)
				{
					// The lerp factor is moveTightness times deltaTime. At 3 and 60 fps, that
					// closes about 5% of the gap each frame. Zero or less snaps straight to the
					// target.
					_transform.position = Vector3.Lerp (_transform.position, target.position + _offset, moveTightness * Time.deltaTime);
				}
				else
				{
					_transform.position = target.position + _offset;
				}
				
				if (shouldRotate)
				{
					// Update rotation (Optional)
					if (rotationTightness > 0.0f)
					{
						var rotation = Quaternion.LookRotation (target.position - _transform.position);
						// Rotation eases the same way, with rotationTightness. Zero or less faces
						// the target at once.
						_transform.rotation = Quaternion.Lerp (_transform.rotation, rotation, rotationTightness * Time.deltaTime);
					}
					else
					{
						_transform.LookAt (target.position);
					}
				}
			}
		}
		
	}
}
