/// <summary>
/// Steps of the battle auto button: off, auto, auto at speed. Max wraps back to OFF.
/// </summary>
public enum AutoButtonStep
{
    OFF = 0,
    STEP01,
    STEP02,
    Max,
}
