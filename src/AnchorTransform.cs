using UnityEngine;

/// <summary>
/// Keeps this object over a master object as seen through another camera, also in edit mode.
/// </summary>
[ExecuteInEditMode()]
public class AnchorTransform : MonoBehaviour {
	
	public Transform masterTransform;
	public Camera masterCamera;
	
	Transform slaveTransform;
	public Camera slaveCamera;

	public float slaveDepth;
	
	public enum DepthMode
	{
		/// <summary>
		/// Depth is left out of the picture entirely, think of flipping the x,y when the beyond the bounds of camera viewport :P
		/// </summary>
		Off,
		/// <summary>
		/// the depth you specify will always be the depth for the slave
		/// </summary>
		Absolute,
		/// <summary>
		/// the depth you specify is an offset from the depth of the master
		/// </summary>
		Relative
	}
	
	public DepthMode forceDepth = DepthMode.Relative;
	
	void Awake()
	{
		slaveTransform = transform;
	}
	
	void Update () 
	{
		if(masterCamera == null || slaveCamera == null || masterTransform == null) return;
                    
		// With no depth control or zero relative depth and one shared camera, the viewport round
		// trip would give the same point, so the position is copied.
		if(forceDepth == DepthMode.Off || ((forceDepth == DepthMode.Relative) && (slaveDepth == 0.0f)))
		{
			//special inexpensive case!
			if(masterCamera == slaveCamera)
			{
                slaveTransform.position = masterTransform.position;
				return;
			}
		}
		
		Vector3 masterPointInViewport = masterCamera.WorldToViewportPoint(masterTransform.position);
		
		if(forceDepth != DepthMode.Off)
		{
			// A point behind a perspective camera projects mirrored; flipping x and y puts it on
			// the correct side.
			if((masterPointInViewport.z < 0) && (!masterCamera.isOrthoGraphic))
			{
				masterPointInViewport.x = 1.0f - masterPointInViewport.x;
				masterPointInViewport.y = 1.0f - masterPointInViewport.y;
			}
			
			if(forceDepth == DepthMode.Absolute)
			{
				masterPointInViewport.z = slaveDepth;
			}
			else
			{
				// Relative mode keeps the master's distance from its camera and adds the saved
				// offset.
				masterPointInViewport.z += slaveDepth;
			}
		}
		
		Vector3 pointInSlaveCamera = slaveCamera.ViewportToWorldPoint(masterPointInViewport);

		slaveTransform.position = pointInSlaveCamera;
	}

	[ContextMenu ("Set Slave Depth From Current Position")]
	public void SaveSlaveDepth()
	{
		if (slaveCamera == null)
		{
			return;
		}

		// Stores the current distance so the object keeps its present depth; in relative mode it
		// becomes an offset from the master's depth.
		slaveDepth = slaveCamera.WorldToViewportPoint (transform.position).z;

		if (forceDepth == DepthMode.Relative && masterCamera != null && masterTransform != null) {
			slaveDepth -= masterCamera.WorldToViewportPoint (masterTransform.position).z;
		}
	}
}
