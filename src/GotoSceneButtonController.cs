/*
 * On click, pushes the scene chosen in the Inspector through SceneHelper.
 */
using UnityEngine;

public class GotoSceneButtonController : MonoBehaviour
{
	public SceneRegistry.Scene scene;
	
	void OnClick() 
	{
		SceneHelper.PushToScene(scene);
	}
}
