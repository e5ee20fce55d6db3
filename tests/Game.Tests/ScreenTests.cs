using UnityEngine;
using Xunit;

// The screens' jobs through their first-commit controllers, each built as its scene holds it (the
// controller and the widgets it reads) on the engine and NGUI stand-ins. The tests that need the
// game booted against the game server stand-in are in ScreenTests.Session.cs.
public partial class ScreenTests : BootedTests
{
	static T Make<T>(string name, Component parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go.AddComponent<T>();
	}

	[Fact]
	public void CameraTesterStepsTheFieldOfViewOnItsToggleAndFramesTheOrigin()
	{
		CameraTester tester = Make<CameraTester>("tester");
		tester.currentCamera = Make<Camera>("camera");
		tester.labels = new UILabel[4];
		tester.values = new UILabel[4];
		for (int i = 0; i < 4; ++i)
		{
			tester.labels[i] = Make<UILabel>("label" + i, tester);
			tester.values[i] = Make<UILabel>("value" + i, tester);
		}
		EngineLoop.RunFrame();
		Assert.Equal("Camera FOV", tester.labels[2].text);
		Assert.Equal("45", tester.values[2].text);

		// The FOV button (a UIButtonMessage in the scene) sends its message to the tester.
		tester.gameObject.SendMessage("OnToggleFieldOfView");

		Assert.Equal("50", tester.values[2].text);
		Assert.Equal(50f, tester.currentCamera.fieldOfView);
		// View width 20 over the camera's aspect, spanned by the 50 degree view.
		float distance = 0.5f * (20f / tester.currentCamera.aspect) / Mathf.Tan(25f * Mathf.Deg2Rad);
		Assert.Equal(distance, tester.currentCamera.transform.position.magnitude, 3);
	}
}
