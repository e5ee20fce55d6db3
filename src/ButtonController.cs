/// <summary>
/// A button that sends functionName to its target (with itself as the argument) on a click, and that
/// can be switched off and on: a switched-off button sends nothing.
/// </summary>
public class ButtonController : UIButtonMessage
{
	public void Enable(bool on)
	{
		enabled = on;
	}
}
