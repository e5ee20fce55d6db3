// Stands in for NGUI's UISlider: a progress bar that the user drags; with no pointer it changes only
// when its value is set.
public class UISlider : UIProgressBar
{
}
