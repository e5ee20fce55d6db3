/*
 * Measures frame rate over real-time windows of updateInterval seconds and, when
 * AppConfig.enableFPS is set, shows it in a GUIText colored red below 10, yellow below 30 and
 * green otherwise. StartSampling and StopSampling bracket a capture period during which each
 * window's rate also feeds running minimum, maximum, total and sample-count statistics, which
 * StopSampling clears.
 */
using UnityEngine;

public class FPS : PerSceneSingleton<FPS>
{
	private float fps = 0f;
	private int frames = 0;			// Private variable holding the number of
	// frames that have passed since we
	// last checked the FPS
	private float lastInterval = 0;	// Private variable holding time (in seconds)
	public float updateInterval = 0.5f;	// Public variable holding how often (in seconds)
	// to update the FPS calculation

	public float Current
	{
		get
		{
			return fps;
		}
	}
	
	// Use this for initialization
	void Start() {
		if (!guiText) {
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		if (!AppConfig.enableFPS) {
			guiText.enabled = false;
		}
		lastInterval = Time.realtimeSinceStartup;
	}

	void OnApplicationPause(bool paused) {
		if (!paused) {
			// Restarting the window on resume keeps the paused time from dragging the next reading
			// down.
			lastInterval = Time.realtimeSinceStartup;
			frames = 0;
		}
	}

	// Update is called once per frame
	void Update() {
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			// Divides by the real elapsed time rather than assuming exactly updateInterval passed;
			// e.g. 31 frames over 0.52 s gives about 59.6 FPS.
			fps = frames / (timeNow - lastInterval);
			frames = 0;
			lastInterval = timeNow;
			if (AppConfig.enableFPS) {
				string info = string.Format(	"{0:F2} FPS", fps);
				guiText.text = info;
				if (fps < 10f ) {
					guiText.material.color = Color.red;
				}
				else if  (fps < 30f) {
					guiText.material.color = Color.yellow;
				}
				else {
					guiText.material.color = Color.green;
				}
			}

			if (capturingInGameFPS)
			{
				if (fps < minimumInGameFPS)
				{
					minimumInGameFPS = fps;
				}
				if (fps > maximumInGameFPS)
				{
					maximumInGameFPS = fps;
				}
				++numberFPSSamples;
				totalInGameFPS += fps;
			}
		}
	}

	bool capturingInGameFPS = false;
	int captureMessageIndex = 0;
	
	int numberFPSSamples = 0;
	float minimumInGameFPS = float.MaxValue;
	float totalInGameFPS = 0f;
	float maximumInGameFPS = float.MinValue;
	
	public void StartSampling()
	{
		if (capturingInGameFPS)
		{
			return;
		}
		
		capturingInGameFPS = true;
		captureMessageIndex = 0;
		ResetInGameFPSStats();
	}
	
	public void StopSampling()
	{
		ReportInGameFPSStats();
		capturingInGameFPS = false;
	}
	
	void ReportInGameFPSStats()
	{
		if (numberFPSSamples <= 0)
		{
			return;
		}

		// Statistics are cleared and the message index advanced only when at least one sample was
		// taken during the capture.
		ResetInGameFPSStats();
		++captureMessageIndex;
	}
	
	private void ResetInGameFPSStats()
	{
		numberFPSSamples = 0;
		minimumInGameFPS = float.MaxValue;
		totalInGameFPS = 0f;
		maximumInGameFPS = float.MinValue;
	}
}
