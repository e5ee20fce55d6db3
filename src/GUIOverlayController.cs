/*
 * Overlay subscreen for the core game scene. It builds hero and skill buttons by cloning inactive
 * templates into the templates' own parent containers, shows the mission countdown and plays
 * queued status messages one after another. Status lines go through a queue drained by a single
 * Display coroutine. Each message is shown for three seconds, and the text fades out once the
 * queue is empty. Display hides the stopwatch icon, and SetMissionTimeLeft fades it back in.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using UnityEngine;


/// <summary>
/// Overlay controller.
/// </summary>
public class GUIOverlayController : MySubscreen<GUIOverlayController>
{
	static public IEnumerator Load()
	{
		return MySubscreen<GUIOverlayController>.Load(SceneRegistry.Scene.CoreGameOverlay);
	}

	/// <summary>
	/// One counter is shared by heroes and skills, so names keep counting across both; a first hero
	/// gets "GUIO001" and a skill added next gets "GUIO002".
	/// </summary>
	private int index;

	public GameObject heroTemplate;

	public GameObject skillTemplate;

	public UISprite missionProgress;

	public UILabel countdownText;

	public UILabel missionStatus;

	public UISprite stopwatchIcon;

	/// <summary>
	/// Waits two frames before it detaches every child widget from its anchor. It then hides the
	/// templates so that later sibling counts and grid layouts skip them.
	/// </summary>
	IEnumerator Start()
	{
		yield return 0;
		yield return 0;

		foreach (UIWidget w in this.GetComponentsInChildren<UIWidget>())
		{
			w.SetAnchor((Transform)null);
		}

		// Seed the font cache with all the glyphs, loading time matters.
		FontPrecache.Instance.Add(this.gameObject, FontPrecache.Class.Ascii);
		if (this.heroTemplate != null) this.heroTemplate.SetActive(false);
		if (this.skillTemplate != null) this.skillTemplate.SetActive(false);

		StartupManager.Instance.Callback(() =>
		{

		});
	}

	private string NextId()
	{
		index++;
		// For example, index 7 gives "GUIO007". Past 999 the number simply grows wider, as in
		// "GUIO1000".
		return string.Format("GUIO{0:000}", index);
	}

	private void OnSettingsButton()
	{
		Log.Debug("OnSettingsButton()");
		GameManager.Instance.OnQuitButton();
	}

	public GUIHeroInterface AddHero()
	{
		// The clone is a sibling of the template and is activated before Initialize runs. This
		// matters because Initialize counts only active heroes, so the clone must be active to
		// count itself.
		GameObject o = heroTemplate.transform.parent.InstantiateAsChild(heroTemplate);
		o.name = this.NextId();
		o.SetActive(true);
		
		GUIHeroImp proxy = o.GetComponentInChildren<GUIHeroImp>();
		proxy.Initialize();

		// Repositions the grid so the new child takes its place in the layout.
		heroTemplate.transform.parent.GetComponent<UIGrid>().Reposition();
		return proxy;
	}

	public void ForceHero(GUIHeroInterface newHero)
	{
		// Only GUIHeroImp instances can be forced; any other implementation is silently ignored.
		var proxy = newHero as GUIHeroImp;
		if (proxy != null)
		{
			proxy.ForceSelected();
		}
	}

	public GUISkillInterface AddSkill()
	{
		GameObject o = skillTemplate.transform.parent.InstantiateAsChild(skillTemplate);
		o.name = this.NextId();
		o.SetActive(true);

		return o.GetComponentInChildren<GUISkillInterface>();
	}

	public void ClearSkills()
	{
		// Storing these ahead of time means they won't spam the layout system.
		Transform host = this.skillTemplate.transform.parent;
		// The template is detached while the container is emptied, so it survives and stays
		// available for AddSkill.
		this.skillTemplate.transform.parent = null;
		host.DestroyChildren();
		this.skillTemplate.transform.parent = host;
	}

	public void SetMissionProgress(float proportion)
	{

	}

	public void SetMissionTimeLeft(long seconds)
	{
		this.countdownText.text = TimeFormatUtils.FormatSeconds(seconds, TimeFormatUtils.Style.WithZeros);
		// An empty formatted time resets the label to fully transparent, so the label fades back
		// in over statusTransitionSecs.
		if (String.IsNullOrEmpty(this.countdownText.text))
		{
			this.countdownText.alpha = 0;
		}
		if (this.countdownText.alpha < 0.5)
		{
			HOTween.To(this.countdownText, this.statusTransitionSecs, new TweenParms().Prop("alpha", 1));
		}
		if (this.stopwatchIcon.alpha < 0.5)
		{
			HOTween.To(this.stopwatchIcon, this.statusTransitionSecs, new TweenParms().Prop("alpha", 1));
		}
	}

	private bool running;

	public float statusTransitionSecs = 0.3f;

	/// <summary>
	/// A single wait object is shared by every message shown by Display.
	/// </summary>
	private WaitForSeconds statusDelay = new WaitForSeconds(3);

	private Queue<string> queue = new Queue<string>(1);

	public void SetStatusLine(string message)
	{
		this.queue.Enqueue(message);
		// Messages that arrive while Display is running are picked up by its loop, so only one
		// Display runs at a time.
		if (!this.running)
		{
			StartCoroutine(this.Display());
		}
	}

	private IEnumerator Display()
	{
		this.running = true;

		// Anything still visible from an earlier message is faded out, along with the stopwatch
		// icon, before the first queued message appears. Otherwise both are hidden at once.
		if (!String.IsNullOrEmpty(this.missionStatus.text) || this.missionStatus.alpha > 0.1f)
		{
			HOTween.To(this.stopwatchIcon, this.statusTransitionSecs, new TweenParms().Prop("alpha", 0));
			yield return StartCoroutine(HOTween.To(this.missionStatus, this.statusTransitionSecs, new TweenParms().Prop("alpha", 0)).WaitForCompletion());
		}
		else
		{
			this.stopwatchIcon.alpha = 0;
			this.missionStatus.alpha = 0;
		}

		while (this.queue.Count > 0)
		{
			string message = this.queue.Dequeue();
			this.missionStatus.text = message;

			// Back-to-back messages just swap text while the label stays visible; only a hidden
			// label fades in.
			if (this.missionStatus.alpha < 0.5)
			{
				HOTween.To(this.missionStatus, this.statusTransitionSecs, new TweenParms().Prop("alpha", 1));
			}

			yield return statusDelay;
		}

		yield return StartCoroutine(HOTween.To(this.missionStatus, this.statusTransitionSecs, new TweenParms().Prop("alpha", 0)).WaitForCompletion());
		this.missionStatus.text = string.Empty;

		// Handles messages queued during the final fade-out by starting a fresh pass instead of
		// dropping them.
		if (this.queue.Count > 0)
		{
			StartCoroutine(this.Display());
		}
		else
		{
			this.running = false;
		}
	}

	private IEnumerator TestStatus()
	{
		WaitForSeconds delay = new WaitForSeconds(1.5f);

		yield return delay;

		this.SetStatusLine("One");

		yield return delay;

		this.SetStatusLine("Two");

		yield return delay;

		this.SetStatusLine("Three");

		yield return delay;
		yield return delay;
		yield return delay;
		yield return delay;
		yield return delay;

		this.SetStatusLine("Four");
	}

	/// <summary>
	/// Sends the whole-second remaining time once per second down to zero. For example, 3.5 yields
	/// 3, 2, 1 and 0.
	/// </summary>
	private IEnumerator TestTimer(float seconds)
	{
		WaitForSeconds delay = new WaitForSeconds(1);
		while (seconds >= 0)
		{
			this.SetMissionTimeLeft((long)seconds);
			seconds--;
			yield return delay;
		}
	}
}
