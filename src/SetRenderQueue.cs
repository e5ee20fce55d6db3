/*
 * Gives this object's renderer its own copy of its shared material with a chosen render queue, so
 * other users of that material are unaffected, and destroys the copy when the component is
 * destroyed.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	
	/// <summary>
	/// 3000 is Unity's Transparent queue.
	/// </summary>
	public int renderQueue = 3000;
	Material mMat;
	
	// Use this for initialization
	void Start() {		
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (null == renderer)
		{
			ParticleSystem par = gameObject.GetComponent<ParticleSystem>();
			if (null != par)
			{
				renderer = par.GetComponent<Renderer>();
			}
		}
		
		if (null != renderer)
		{
			mMat = new Material(renderer.sharedMaterial);
			
			mMat.renderQueue = renderQueue;
			
			renderer.material = mMat;
		}
	}
	
	void OnDestroy()
	{
		if(null != mMat)
		{
			Destroy(mMat);
		}
	}
}
