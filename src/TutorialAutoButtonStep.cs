/// <summary>
/// Auto button step the tutorial compares with DungeonUI.autoButtonStepForTutorial.
/// </summary>
public static class TutorialAutoButtonStep
{
    public const AutoButtonStep none = AutoButtonStep.OFF;
}
