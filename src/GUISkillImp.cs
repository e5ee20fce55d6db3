/*
 * Drives one skill button: it shows the skill's icon from the model and runs a cooldown with a
 * radial cover, a ring and a countdown label, then plays a sparkle when the skill is ready. The
 * cooldown end is kept in unscaled real time. If the object is deactivated and reactivated
 * mid-cooldown, OnEnable restarts the countdown for the remaining time. SetEnabled refuses to
 * enable the button while the countdown label is showing, so a running cooldown cannot be unlocked
 * early. Taps are debounced to one every half second.
 */
using TaltaDor.Game;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Skill proxy.
/// </summary>
public class GUISkillImp : GUISkillInterface
{
	protected GUIGameInterface GetGameInterface()
	{
		return NGUITools.FindInParents<GUIGameInterface>(this.transform);
	}
	
	public UISpriteProxy avatar;
	public UIWidget[] disableList;
	public UILabel timer;
	public ComicRound healthBar;
	public GameObject border;
	private Color[] savedEnableColors;
	private Color[] savedDisableColors;
	public UISprite cover;
	public GameObject readySparkle;
	public float coverUseAnim = 1;

	private string skillId = string.Empty;
	/// <summary>
	/// Set by StartPlay and read by OnEnable to decide whether an idle button should take taps.
	/// </summary>
	private bool hasSkill = true;
	public override void SetSkillId(string skillId)
	{
		this.skillId = skillId;
	}
	
	public override string GetSkillId()
	{
		return this.skillId;
	}
	
	/// <summary>
	/// If no model is loaded, only the visual reset happens and the icon, ring, border and hasSkill
	/// stay as they were.
	/// </summary>
	public override void StartPlay()
	{
		this.timer.gameObject.SetActive(false);
		this.cover.fillAmount = 0f;
		if (this.readySparkle != null)
		{
			this.readySparkle.SetActive(false);
		}

		TaltaDor.DataModel.Model model = TaltaDor.DataModel.Model.Instance;
		if (model != null)
		{
			TaltaDor.DataModel.Skill skill;
			if (model.Skills.TryGetValue(this.skillId, out skill))
			{
				this.avatar.allowAsync = BaseProxy<UIAtlas>.AllowAsync.Always;
				this.avatar.ChangeAsset(skill.IconSprite);

				this.healthBar.gameObject.SetActive(true);
				this.border.SetActive(true);
				this.hasSkill = true;
				this.SetEnabled (true);
			}
			else
			{
				this.avatar.allowAsync = BaseProxy<UIAtlas>.AllowAsync.Always;
				this.avatar.ChangeAsset(TaltaDor.DataModel.Skill.NoSkillIconSprite);

				this.healthBar.gameObject.SetActive(false);
				this.border.SetActive(false);
				this.hasSkill = false;
				this.SetEnabled(false);
			}
		}
	}

	private float timerExpiry;
	public override void StartTimer(float seconds)
	{
		this.StartCoroutine(WaitForTimer(seconds));
		// Real time since startup ignores the time scale, so OnEnable measures the remaining
		// cooldown correctly even while the game is paused or slowed.
		this.timerExpiry = Time.realtimeSinceStartup + seconds;
	}

	/// <summary>
	/// Clears every cooldown visual and stops the countdown. With resumeOnEnable true, the expiry
	/// is kept so that a later OnEnable can resume the countdown.
	/// </summary>
	public override void AbortTimer(bool resumeOnEnable = true)
	{
		if (this.coverTweener != null)
		{
			this.coverTweener.Kill();
		}
		this.timer.gameObject.SetActive(false);
		if (this.readySparkle != null)
		{
			this.readySparkle.SetActive(false);
		}
		this.cover.fillAmount = 0;
		this.healthBar.arcStart = 0;
		this.StopAllCoroutines();

		if (!resumeOnEnable)
		{
			this.timerExpiry = 0;
		}
	}

	private void OnEnable()
	{
		if (this.timerExpiry > Time.realtimeSinceStartup)
		{
			// For example, StartTimer(10) at time 100 sets the expiry to 110, and reactivation at
			// 104 counts down the last 6 seconds. The cover and ring tweens are not rebuilt in
			// that case.
			this.StartCoroutine(this.WaitForTimer(timerExpiry - Time.realtimeSinceStartup, false));
		}
		else
		{
			// No timer is pending, so all cooldown visuals are reset and the button re-enabled if it holds a skill.
			AbortTimer();
			SetEnabled(this.hasSkill);
		}
	}

	private Sequence coverTweener;
	/// <summary>
	/// When startTweener is true, the sequence does two things. First the ring fills from 0 to 360
	/// over coverUseAnim seconds. Then the cover and ring both drain to 0 over the rest of the
	/// cooldown. For example, with 14.5 seconds and coverUseAnim 1, the ring fills in 1 second and
	/// both drain over 13.5 seconds. Every part runs on unscaled time.
	/// </summary>
	IEnumerator WaitForTimer(float seconds, bool startTweener = true)
	{
		SetEnabled(false);

		this.timer.gameObject.SetActive(true);

		if (startTweener)
		{
			this.coverTweener = new Sequence(new SequenceParms().UpdateType(UpdateType.TimeScaleIndependentUpdate));

			this.cover.fillAmount = 1;
			this.coverTweener.Insert(coverUseAnim, HOTween.To(this.cover, seconds - coverUseAnim, new TweenParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).Prop("fillAmount", 0).Ease(EaseType.Linear).AutoKill(true)));

			this.healthBar.arcStart = 0;
			this.coverTweener.Insert(0, HOTween.To(this.healthBar, coverUseAnim, new TweenParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).Prop("arcStart", 360).Ease(EaseType.Linear)));
			this.coverTweener.Insert(coverUseAnim, HOTween.To(this.healthBar, seconds - coverUseAnim, new TweenParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).Prop("arcStart", 0).Ease(EaseType.Linear)));
			this.coverTweener.Play();
		}

		yield return StartCoroutine(TimeFormatUtils.CountdownTimer(seconds, this.timer, TimeFormatUtils.Style.WithZeros, 0.5f));

		this.timer.gameObject.SetActive(false);

		// The label must be hidden first; otherwise SetEnabled ignores the request to enable.
		SetEnabled(true);

		if (this.readySparkle != null)
		{
			this.readySparkle.SetActive(true);
			ParticleSystem anim = this.readySparkle.GetComponentInChildren<ParticleSystem>();
			if (anim!=null)
			{
				anim.Play ();
				// The sparkle is hidden once its particles finish. Without a particle system, it
				// stays on until AbortTimer or StartPlay hides it.
				while (anim.isPlaying)
				{
					yield return 0;
				}
				this.readySparkle.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Changes only the colours, not the collider. Original colours are captured on the first call,
	/// and the dimmed versions have half the RGB with the same alpha.
	/// </summary>
	private void SetLightMode(bool active)
	{
		if (this.savedDisableColors == null)
		{
			this.savedEnableColors = new Color[this.disableList.Length];
			this.savedDisableColors = new Color[this.disableList.Length];
			
			for (int i = 0; i < this.disableList.Length; ++i)
			{
				Color enable = this.disableList[i].color;
				this.savedEnableColors[i] = enable;
				this.savedDisableColors[i] = new Color(enable.r * 0.5f, enable.g * 0.5f, enable.b * 0.5f, enable.a);
			}
		}

		for (int i = 0; i < this.disableList.Length; ++i)
		{
			this.disableList[i].color = active ? this.savedEnableColors[i] : this.savedDisableColors[i];
		}
	}

	public override void SetEnabled(bool active)
	{
		// Enabling is refused while a cooldown label is showing, but disabling always goes
		// through.
		if (active && this.timer.gameObject.activeSelf)
		{
			return;
		}

		SetLightMode(active);
		this.collider.enabled = active;
	}

	private IEnumerator TestStuff()
	{
		yield return new WaitForSeconds(4);
		StartTimer(10 + 4.5f);
	}

	private float nextAllowedTapTime;
	private void OnSkillSelected()
	{
		// For example, a tap at 10.0 s blocks further taps until after 10.5 s, so a tap at 10.3 s
		// is ignored.
		if (Time.realtimeSinceStartup > this.nextAllowedTapTime)
		{
			this.nextAllowedTapTime = Time.realtimeSinceStartup + 0.5f;
		}
		else
		{
			return;
		}

		// The button is dimmed at once on tap, while the collider stays enabled.
		SetLightMode(false);
		CallSkillChosen();
	}
}
