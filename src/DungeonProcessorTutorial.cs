using Creatures;

/// <summary>
/// The battle of a tutorial dungeon. A lost tutorial battle is not continued: it starts over.
/// </summary>
public class DungeonProcessorTutorial : DungeonProcessor
{
	public void ReStartTutorial()
	{
		SceneChanger.ChangeScene(SceneList.Dungeon);
	}
}
