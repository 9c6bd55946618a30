using System.Collections.Generic;

namespace Creatures
{
    /// <summary>
    /// The tutorials the player has finished, as the server's my_info.clear_tutorial lists them.
    /// </summary>
    public class StorageScenario : GSingleton<StorageScenario>
    {
        private List<int> _clearTutorialList = new List<int>();

        public void SetClearTutorial(List<int> clearTutorialList)
        {
            _clearTutorialList = clearTutorialList;
        }

        public bool IsCompletedTutorial(TutorialNo tutorialNo)
        {
            return _clearTutorialList.Contains((int)tutorialNo);
        }
    }
}
