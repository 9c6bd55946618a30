// Stand-in for NGUI's UISlider: a progress bar whose value a drag would set; nothing drags headless.
public class UISlider : UIProgressBar
{
}
