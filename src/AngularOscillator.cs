/*
 * Swings the local rotation around the starting angles captured in Start, with one independent
 * looping tween per axis. Each tween drives a hidden 0 to 1 fraction on this component over half a
 * period and back. Its update callback lerps that fraction into an angle between base+min and
 * base+max for its own axis, keeping the other two axes at their current values, so the axes can
 * run at different periods and easings. An axis whose min equals max, or whose period is not
 * positive, gets no tween and stays still.
 */
using UnityEngine;

using Holoville.HOTween;

/// <summary>
/// Oscillates the local transform rotation between a max and min
/// for each axis, with a period and easing for each.
/// </summary>
public class AngularOscillator : MonoBehaviour
{
        [HideInInspector]
        public float xAngleFraction; // 0 <= fraction <= 1
        public float xAngleMinChange;
        public float xAngleMaxChange;
        public float xAnglePeriod;
        public EaseType xAngleEasing = EaseType.EaseInOutSine;

        [HideInInspector]
        public float yAngleFraction; // 0 <= fraction <= 1
        public float yAngleMinChange = -90;
        public float yAngleMaxChange = 90;
        public float yAnglePeriod = 1;
        public EaseType yAngleEasing = EaseType.EaseInOutSine;

        [HideInInspector]
        public float zAngleFraction = 0; // 0 <= fraction <= 1
        public float zAngleMinChange = 0;
        public float zAngleMaxChange = 0;
        public float zAnglePeriod = 0;
        public EaseType zAngleEasing = EaseType.EaseInOutSine;

        /// <summary>
        /// Base Euler angles are read once in Start, so every restart of the tweens oscillates
        /// around these same values rather than around the current pose.
        /// </summary>
        float xAngle;
        float yAngle;
        float zAngle;

        Tweener xAngleTween;
        Tweener yAngleTween;
        Tweener zAngleTween;

        void Start()
        {
                xAngle = transform.localRotation.eulerAngles.x;
                yAngle = transform.localRotation.eulerAngles.y;
                zAngle = transform.localRotation.eulerAngles.z;

                StartTweens();
        }

        void StartTweens()
        {
                // Killing any previous tween first keeps a restart from leaving two tweens writing
                // the same axis.
                if (xAngleTween != null)
                {
                        xAngleTween.Kill();
                        xAngleTween = null;
                }

                // With the default xAnglePeriod of 0 this branch is skipped, so X does not move
                // unless a period is set.
                if (xAngleMaxChange != xAngleMinChange && xAnglePeriod > 0)
                {
                        // HOTween _automatically_ finds properties whose values are float or double (and not others).
                        // Therefore, here we create and tween a hidden float "xAngleFraction",
                        // which will range from 0 to 1. So we can then use that value in a linear interpolation
                        // to get an angle X between xAngleMinChange and xAngleMaxChange.
                        // (We can control the change rate using HOTween easing.)
                        
                        this.xAngleFraction = 0;
                        // The duration is half the period because the Yoyo loop plays 0 to 1 and
                        // then 1 to 0; with xAnglePeriod 2, each leg lasts 1 second and a full
                        // swing lasts 2. Loops(-1) repeats without end.
                        xAngleTween = HOTween.To(this, 0.5f * xAnglePeriod, new TweenParms()
                                .Prop("xAngleFraction", 1.0f)
                                .Ease(xAngleEasing)
                                .Loops(-1, LoopType.Yoyo)
                                .OnUpdate(delegate(TweenEvent parameters) {
                                        // Only X is recomputed here; Y and Z are read back from
                                        // the current rotation so the other axes' tweens are not
                                        // overwritten.
                                        transform.localRotation = Quaternion.Euler(
                                                Mathf.Lerp(xAngle + xAngleMinChange, xAngle + xAngleMaxChange, xAngleFraction),
                                                transform.localRotation.eulerAngles.y,
                                                transform.localRotation.eulerAngles.z);
                                })
                                );
                }


                if (yAngleTween != null)
                {
                        yAngleTween.Kill();
                        yAngleTween = null;
                }

                if (yAngleMaxChange != yAngleMinChange && yAnglePeriod > 0)
                {
                        // Resetting the fraction to 0 makes a restarted tween begin at base+min;
                        // with the defaults and a base Y of 30, the angle sweeps from -60 at
                        // fraction 0 through 30 at 0.5 to 120 at 1.
                        this.yAngleFraction = 0;
                        yAngleTween = HOTween.To(this, 0.5f * yAnglePeriod, new TweenParms()
                                .Prop("yAngleFraction", 1.0f)
                                .Ease(yAngleEasing)
                                .Loops(-1, LoopType.Yoyo)
                                .OnUpdate(delegate(TweenEvent parameters) {
                                        transform.localRotation = Quaternion.Euler(
                                                transform.localRotation.eulerAngles.x,
                                                Mathf.Lerp(yAngle + yAngleMinChange, yAngle + yAngleMaxChange, yAngleFraction),
                                                transform.localRotation.eulerAngles.z);
                                })
                                );
                }


                if (zAngleTween != null)
                {
                        zAngleTween.Kill();
                        zAngleTween = null;
                }

                // Z's min, max and period all default to 0, so this axis stays still unless
                // configured.
                if (zAngleMaxChange != zAngleMinChange && zAnglePeriod > 0)
                {
                        this.zAngleFraction = 0;
                        zAngleTween = HOTween.To(this, 0.5f * zAnglePeriod, new TweenParms()
                                .Prop("zAngleFraction", 1.0f)
                                .Ease(zAngleEasing)
                                .Loops(-1, LoopType.Yoyo)
                                .OnUpdate(delegate(TweenEvent parameters) {
                                        transform.localRotation = Quaternion.Euler(
                                                transform.localRotation.eulerAngles.x,
                                                transform.localRotation.eulerAngles.y,
                                                Mathf.Lerp(zAngle + zAngleMinChange, zAngle + zAngleMaxChange, zAngleFraction));
                                })
                                );
                }
        }


        /// <summary>
        /// For use in the Editor only.
        /// </summary>
        public void ResetValues()
        {
                if (!Application.isPlaying)
                {
                        // Editor must not execute this outside play mode, where HOTween isn't available
                        return;
                }

                // Restarts all three tweens from fraction 0 around the angles captured in Start,
                // so edited min, max, period or easing values take effect.
                StartTweens();
        }
}
