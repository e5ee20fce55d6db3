/*
 * Makes an object oscillate along each local axis independently with HOTween. Each axis tweens its
 * hidden fraction field from 0 to 1 and back forever, and the tween's update callback lerps that
 * axis between the start position plus the min change and plus the max change. Start records the
 * start position once, and ResetValues restarts the tweens during play around that same origin.
 */
using UnityEngine;
using Holoville.HOTween;

public class LinearOscillator : MonoBehaviour
{
	public float xMinChange = -1.0f;
	public float xMaxChange =  1.0f;
	public float xPeriod    =  1.0f;

	[HideInInspector]
	public float xFraction;

	public float yMinChange = 0f;
	public float yMaxChange = 0f;
	public float yPeriod    = 0f;

	[HideInInspector]
	public float yFraction;

	public float zMinChange = 0f;
	public float zMaxChange = 0f;
	public float zPeriod    = 0f;

	[HideInInspector]
	public float zFraction;

	public EaseType xEasing = EaseType.EaseInOutSine;
	public EaseType yEasing = EaseType.EaseInOutSine;
	public EaseType zEasing = EaseType.EaseInOutSine;

	private float x;
	private float y;
	private float z;

	private Tweener xTween = null;
	private Tweener yTween = null;
	private Tweener zTween = null;

	void Start()
	{
		x = transform.localPosition.x;
		y = transform.localPosition.y;
		z = transform.localPosition.z;

		StartTweens();
	}

	private void StartTweens()
	{
		if (xTween != null) {
			xTween.Kill();
			xTween = null;
		}

		// An axis runs only with a nonzero range and a positive period, so the default settings
		// move x alone. Each one-way leg lasts half the period: xPeriod 1 gives 0.5 s out and 0.5
		// s back.
		if (xMaxChange != xMinChange && xPeriod > 0f) {
			xFraction = 0f;
			xTween = HOTween.To(this, 0.5f*xPeriod, new TweenParms().Prop("xFraction", 1f).Ease(xEasing).Loops(-1, LoopType.Yoyo).OnUpdate((parameters) => {
				// Only x is written while y and z are read live, so the three axis tweens can
				// share the position without overwriting each other.
				transform.localPosition = new Vector3(Mathf.Lerp(x + xMinChange, x + xMaxChange, xFraction), transform.localPosition.y, transform.localPosition.z);
			}));
		}

		if (yTween != null) {
			yTween.Kill();
			yTween = null;
		}

		if (yMaxChange != yMinChange && yPeriod > 0f) {
			yFraction = 0f;
			yTween = HOTween.To(this, 0.5f*yPeriod, new TweenParms().Prop("yFraction", 1f).Ease(yEasing).Loops(-1, LoopType.Yoyo).OnUpdate((parameters) => {
				transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(y + yMinChange, y + yMaxChange, yFraction), transform.localPosition.z);
			}));
		}

		if (zTween != null) {
			zTween.Kill();
			zTween = null;
		}

		if (zMaxChange != zMinChange && zPeriod > 0f) {
			zFraction = 0f;
			zTween = HOTween.To(this, 0.5f*zPeriod, new TweenParms().Prop("zFraction", 1f).Ease(zEasing).Loops(-1, LoopType.Yoyo).OnUpdate((parameters) => {
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, Mathf.Lerp(z + zMinChange, z + zMaxChange, zFraction));
			}));
		}
	}

	public void ResetValues()
	{
		if (!Application.isPlaying) {
			return;
		}

		StartTweens();
	}
}
