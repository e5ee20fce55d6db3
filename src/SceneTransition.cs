using UnityEngine;

/// <summary>
/// One animated part of a scene change, on an object under a scene root: it plays for the moves
/// (type) and the direction set on it. The root prepares, begins and ends it; it reports back to
/// the root through TransitionDone once it has played.
/// </summary>
public abstract class SceneTransition : MonoBehaviour
{
	public enum Direction
	{
		In,
		Out,
	}

	public SceneTransitionManager.Type type = SceneTransitionManager.Type.All;
	public Direction direction = Direction.In;

	SceneControllerBase sceneRoot;
	Direction current;
	protected bool isPlaying;

	public bool ShouldUseTransition(SceneTransitionManager.Type type, Direction direction)
	{
		return direction == this.direction && (this.type == SceneTransitionManager.Type.All || this.type == type);
	}

	public void SetSceneRoot(SceneControllerBase root)
	{
		sceneRoot = root;
	}

	public void SetDirection(Direction direction)
	{
		current = direction;
	}

	public Direction GetDirection()
	{
		return current;
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}

	public virtual void PrepareTransition()
	{
	}

	public virtual void BeginTransition()
	{
		isPlaying = true;
	}

	public virtual void EndTransition()
	{
		isPlaying = false;
	}

	protected void TransitionDone()
	{
		isPlaying = false;
		if (sceneRoot != null)
		{
			sceneRoot.TransitionDone(this);
		}
	}
}
