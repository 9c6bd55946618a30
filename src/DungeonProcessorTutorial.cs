using System.Collections;
using Creatures;

/// <summary>
/// The battle of a tutorial dungeon. A lost tutorial battle is not continued: it starts over.
/// The scene's tutorial handler is set up for the tutorial's arrows; with no script of its own
/// to play the turns, the tutorial is fought freely (TutorialState.FreeCombat), in the normal
/// turns, and completed by its result.
/// </summary>
public class DungeonProcessorTutorial : DungeonProcessor
{
	public void ReStartTutorial()
	{
		SceneChanger.ChangeScene(SceneList.Dungeon);
	}

	protected override IEnumerator LoadingGameCoroutine()
	{
		GameHandler.tutorial.Initialize();
		GameHandler.tutorial.tutorialState = TutorialState.FreeCombat;
		return base.LoadingGameCoroutine();
	}
}
