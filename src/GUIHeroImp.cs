/*
 * Drives one hero button in the overlay: it shows the skin's icon, a ring health bar that empties
 * as health drops, a dead marker and a cooldown countdown. It also tints the button by selection
 * state. Selection is shared among the sibling GUIHeroImp objects under the same parent, and
 * ChangeSelected walks all of them when one is chosen. SetEnabled dims the widgets in disableList
 * to half brightness and turns off the tap collider, and the timer coroutine uses it to lock the
 * button for the length of a cooldown.
 */
using TaltaDor.Game;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Hero proxy.
/// </summary>
public class GUIHeroImp : GUIHeroInterface
{
	private short entityId;
	public UISpriteProxy avatar;

	protected GUIGameInterface GetGameInterface()
	{
		return NGUITools.FindInParents<GUIGameInterface>(this.transform);
	}

	private TaltaDor.DataModel.CharacterSuitId skinId = "";
	/// <summary>
	/// The id is stored before any checks, so GetSkinId returns the requested id even when the
	/// model or skin is missing and the avatar keeps its previous icon.
	/// </summary>
	public override void SetSkinId(TaltaDor.DataModel.CharacterSuitId skinId)
	{
		this.skinId = skinId;
		var model = TaltaDor.DataModel.Model.Instance;
		if (model == null)
		{
			return;
		}

		TaltaDor.DataModel.CharacterSkin skin;
		if (!model.Skins.TryGetValue(skinId.Value, out skin))
		{
			return;
		}

		this.avatar.allowAsync = BaseProxy<UIAtlas>.AllowAsync.Always;
		this.avatar.ChangeAsset(skin.IconSprite, skin.IconAtlas);
	}

	public override void SetEntityId(short entityId)
	{
		this.entityId = entityId;
	}

	public override short GetEntityId()
	{
		return this.entityId;
	}

	public override TaltaDor.DataModel.CharacterSuitId GetSkinId()
	{
		return this.skinId;
	}

	/// <summary>
	/// Resets the cooldown display for a new round: hides the countdown label, empties the radial
	/// fill and lets the button take taps again.
	/// </summary>
	public override void StartPlay()
	{
		if (this.timerLabel != null) this.timerLabel.gameObject.SetActive(false);
		this.collider.enabled = true;
		if (this.timerSprite != null) this.timerSprite.fillAmount = 0;
	}

	/// <summary>
	/// The order of these values matters, because SetState indexes its colour table with the
	/// numeric value of the state.
	/// </summary>
	private enum State { Invalid, Available, Selected, Dead }
	private State state;
	public Color selectedColor = new Color(1, 1, 1, 0.65f);
	public Color deadColor = new Color(1, 1, 1, 0.35f);

	private void SetState(State state)
	{
		// Setting the same state again does nothing. Because the field starts as Invalid, the
		// first call with any other state always applies its colour.
		if (this.state == state)
		{
			return;
		}
		this.state = state;

		// Indexed by state: Invalid and Available are plain white, Selected is 65% opaque and Dead
		// is 35% opaque.
		Color[] colors = new[] { Color.white, Color.white, this.selectedColor, this.deadColor };
		
		var sprite = this.avatar.GetComponent<UISprite>();
		sprite.color = colors[(int)state];
	}

	private bool isFirst;
	public void Initialize()
	{
		// Only active objects are counted, so the inactive template is skipped. A freshly added
		// hero that finds only itself is the first one and starts selected.
		if (this.transform.parent.GetComponentsInChildren<GUIHeroImp>().Length == 1)
		{
			SetState(State.Selected);
			// Remembered so that a revived first hero goes back to Selected in SetHealth.
			this.isFirst = true;
		}
		else
		{
			SetState(State.Available);
		}
	}

	public void ForceSelected()
	{
		GUIHeroImp.ChangeSelected(this);
		// Analytics is reported only after the selection has changed.
		AnalyticsReporting.Instance.ForceNewSuit(this);
	}

	/// <summary>
	/// Dead and Invalid heroes keep their state. Every other sibling becomes Available, except
	/// `now`, which becomes Selected. If `now` is dead, it stays dead and no hero ends up selected.
	/// </summary>
	private static void ChangeSelected(GUIHeroImp now)
	{
		GUIHeroImp[] heroes = now.transform.parent.GetComponentsInChildren<GUIHeroImp>();
		foreach (GUIHeroImp hero in heroes)
		{
			if (hero.state != State.Available && hero.state != State.Selected)
			{
				continue;
			}
			hero.SetState(hero == now ? State.Selected : State.Available);
		}
	}

	public override bool IsEnabled()
	{
		return this.collider.enabled;
	}

	public ComicRound healthBar;
	public float healthAnim = 0.3f;
	public override void SetHealth(float current, float max)
	{
		if (this.healthBar == null)
		{
			return;
		}

		// Max is clamped to at least 1, so a max of 0 cannot divide by zero. For example, current
		// 15 and max 20 give 360 - 0.75 * 360 = 90 degrees of empty arc, and current 0 gives 360,
		// a fully empty ring.
		float start = 360 - (current / Mathf.Max(max, 1) * 360);
		// Only a loss, which means a larger empty arc, animates over healthAnim seconds. A gain
		// snaps to the new value at once.
		if (start > this.healthBar.arcStart)
		{
			HOTween.To(this.healthBar, this.healthAnim, new TweenParms().Prop("arcStart", start).Ease(EaseType.Linear));
		}
		else
		{
			this.healthBar.arcStart = start;
		}

		if (current <= 0)
		{
			this.deadSprite.SetActive(true);
			this.healthBar.gameObject.SetActive(false);
			SetState(State.Dead);
		}
		else
		{
			this.deadSprite.SetActive(false);
			this.healthBar.gameObject.SetActive(true);
			if (this.state == State.Dead)
			{
				// A revived hero returns to Selected only if it was the first hero, not to
				// whatever selection it held before it died.
				SetState(this.isFirst ? State.Selected : State.Available);
			}
		}
	}

	public UISprite timerSprite;
	public UILabel timerLabel;
	public UIWidget[] disableList;
	/// <summary>
	/// Both arrays are filled on the first SetEnabled call and reused after that.
	/// </summary>
	private Color[] savedEnableColors;
	private Color[] savedDisableColors;
	public GameObject deadSprite;
	public override void StartTimer(float seconds)
	{
		StartCoroutine(WaitForTimer(seconds));
	}

	public override void AbortTimer()
	{
		if (this.timerLabel != null) this.timerLabel.gameObject.SetActive(false);
		StopAllCoroutines();
	}

	/// <summary>
	/// Locks the button, shows the label and drains the fill from 1 to 0 linearly over `seconds`.
	/// It then waits for the countdown coroutine to finish before hiding the label and unlocking
	/// the button.
	/// </summary>
	IEnumerator WaitForTimer(float seconds)
	{
		this.SetEnabled(false);

		if (this.timerLabel != null) this.timerLabel.gameObject.SetActive(true);
		if (this.timerSprite != null)
		{
			this.timerSprite.fillAmount = 1;
			HOTween.To(this.timerSprite, seconds, new TweenParms().Prop("fillAmount", 0).Ease(EaseType.Linear));
		}

		yield return StartCoroutine(TimeFormatUtils.CountdownTimer(seconds, this.timerLabel, TimeFormatUtils.Style.WithZeros, 0.5f));

		if (this.timerLabel != null) this.timerLabel.gameObject.SetActive(false);

		this.SetEnabled(true);
	}

	public override void SetEnabled(bool active)
	{
		// The colours are captured on the first call, so that call must happen while the widgets
		// still have their normal tint. For example, a tint of (0.8, 0.6, 1, 1) gets a dimmed
		// version of (0.4, 0.3, 0.5, 1), with alpha kept.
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

		this.collider.enabled = active;

		for (int i = 0; i < this.disableList.Length; ++i)
		{
			this.disableList[i].color = active ? this.savedEnableColors[i] : this.savedDisableColors[i];
		}
	}

	private IEnumerator TestStuff()
	{
		WaitForSeconds waitSecond = new WaitForSeconds(1);
		for (int i = 0; i < 20; ++i)
		{
			// Current runs from 20 down to 1 against a max of 19, one step per second.
			this.SetHealth(20 - i, 19);
			yield return waitSecond;
		}

		this.SetHealth(5, 19);
		yield return waitSecond;
		this.StartTimer(10 + 4.5f);
		yield return new WaitForSeconds(10 + 6);

		this.SetHealth(0, 19);
		yield return waitSecond;
		yield return waitSecond;
		yield return waitSecond;

		this.SetHealth(19, 19);
	}

	private void OnHeroSelected()
	{
		// Selection is updated among the siblings before the chosen hero is reported onward and to
		// analytics.
		GUIHeroImp.ChangeSelected(this);
		this.CallHeroChosen();
		AnalyticsReporting.Instance.SwapUsedEvent(this);
	}
}
