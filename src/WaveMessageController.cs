/*
 * Queues wave announcements and turns each one into a translated message keyed by its wave id.
 * Each message is passed to the game GUI's status line, with defaultDelaySeconds between messages.
 * A single Display coroutine drains the queue, guarded by the running flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TaltaDor.DataModel;
using TaltaDor.Game;

public class WaveMessageController : PerSceneSingleton<WaveMessageController>
{
	private bool running;

	WaitForSeconds defaultWait;
	public float defaultDelaySeconds = 4.5f;

	private Queue<WaveAnnounce> queue = new Queue<WaveAnnounce>(1);

	private void Start()
	{
		// The wait is built once in Start, so later changes to defaultDelaySeconds have no effect.
		this.defaultWait = new WaitForSeconds(this.defaultDelaySeconds);
	}

	public void OnWaveAnnounce(WaveAnnounce info)
	{
		this.queue.Enqueue(info);
		if (!this.running)
		{
			StartCoroutine(this.Display());
		}
	}

	private void OnDisable()
	{
		// A coroutine cut off by deactivation never clears the flag itself. OnEnable then restarts
		// Display for anything still queued.
		this.running = false;
	}

	private void OnEnable()
	{
		if (this.queue.Count > 0)
		{
			StartCoroutine(this.Display());
		}
	}

	private IEnumerator Display()
	{
		this.running = true;

		while (Model.Instance == null)
		{
			yield return 0;
		}

		GUIGameImp gameImp = GUIGameImp.Instance;

		while (this.queue.Count > 0)
		{
			WaveAnnounce info = this.queue.Dequeue();

			string message;
			// For example, WaveId "tuning_test1_wave1" looks up
			// "wave_announce_tuning_test1_wave1_message". A missing translation skips that wave
			// with no delay.
			if (!TranslateScene.Instance.TryGet(string.Format("wave_announce_{0}_message", info.WaveId), out message))
			{
			}
			else if (gameImp == null)
			{
				Log.Error("Unable to find GUIGameInterface to display WaveAnnounce!");
			}
			else
			{
				gameImp.SetStatusLine(message);
				yield return this.defaultWait;
			}
		}

		this.running = false;
	}

	private IEnumerator Test()
	{
		yield return new WaitForSeconds(15);

		this.OnWaveAnnounce(new WaveAnnounce() { WaveId = "tuning_test1_wave1" });
	}
}
