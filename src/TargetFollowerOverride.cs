/*
 * Takes over from TargetFollower when the mission ends. HandleMissionEnd, subscribed to
 * MissionEnded in Start, sets the follower's stopFollow and switches this component into
 * end-of-mission mode. From then on, Update turns the player once toward this object on the
 * horizontal plane. It then eases this object toward a point endOfMissionDistance back along the
 * camera's forward direction from the player.
 */
using UnityEngine;

/// <summary>
/// 보는 방향의 4분의 3에서 카메라를 죽 쫓아다니는 역할
/// </summary>
public class TargetFollowerOverride : MonoBehaviour
{
	public Transform target;
	public TargetFollower targetFollower;
	
	public float moveTightness = 3.0f;
	public bool rotateToCamera = true;
	
	public float endOfMissionDistance = 7.0f;
	
	Transform _transform;
	Vector3 _offset;
	Vector3 _endOfMissionOffset;
	
	bool _endOfMission;
	
	void Start()
	{
		// Subscribing in Start runs after Awake has already found the TargetFollower.
		Singleton<SessionManager>.Instance.gameResponseProcessor.MissionEnded += HandleMissionEnd;
	}
	
	void Awake()
	{
		_transform = transform;
			
		if (camera)
		{
			// Cache a base offset to apply away from mainCameraPos
			_endOfMissionOffset = -endOfMissionDistance * camera.transform.forward;
		}
		
		if (targetFollower == null)
		{
			// Falls back to a TargetFollower on the same object when none is assigned.
			targetFollower = gameObject.GetComponent<TargetFollower>();
		}
	}
	
	
	void Update()
	{
		if(_endOfMission)
		{
			IntentEntity myEntity = EntityManager.Instance.GetPlayerEntity ();
			if (myEntity != null)
			{
				target = myEntity.transform;
			}
			else
			{
				target = null;
			}
			
			if (target == null)
			{
				return;
			}
			
			if(rotateToCamera)
			{
				// The look point uses the player's own height, so the player turns only around the
				// vertical axis. The flag is cleared so this turn happens once.
				var newPosition = new Vector3(_transform.position.x, target.position.y, _transform.position.z);
				target.LookAt(newPosition);
				rotateToCamera = false;
			}
			
			// The offset is recomputed every frame, so changes to the camera's direction or to the
			// distance take effect.
			_endOfMissionOffset = -endOfMissionDistance * camera.transform.forward;
			_transform.position = Vector3.Lerp (_transform.position, target.position + _endOfMissionOffset, moveTightness * Time.deltaTime);
		}
	}
		
	void HandleMissionEnd(bool didWin)
	{
		// Without a follower the mission-end mode never starts, and the follower is never stopped.
		if(targetFollower != null)
		{
			targetFollower.stopFollow = true;
			_endOfMission = true;

		}
	}
	
	void Destroy()
	{
		// Removes the handler that was added in Start.
		Singleton<SessionManager>.Instance.gameResponseProcessor.MissionEnded -= HandleMissionEnd;
	}
	
}
