/// <summary>
/// Holds fixed stage indexes used by two tutorial steps.
/// </summary>
public class TutorialManager
{
	public static readonly int StepDragStageIdx = 0;
	public static readonly int StepCamearStageIdx = 1;
}
