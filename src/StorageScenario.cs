using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The tutorials and story scenarios (dialogs) the player has completed, kept in PlayerPrefs as
/// comma-separated lists. Tutorials are saved at once and sent to the game server; scenario dialogs are gathered during a
/// dungeon with AddScenarioProcess and saved by SaveScenarioProcess when it is cleared.
/// </summary>
public class StorageScenario : GSingleton<StorageScenario>
{
    const string TutorialKey = "CompletedTutorial";
    const string ScenarioKey = "CompletedScenario";

    private List<string> _tutorialList = new List<string>();
    private List<string> _scenarioList = new List<string>();

    public StorageScenario()
    {
        _tutorialList.AddRange(PlayerPrefs.GetString(TutorialKey).Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
        _scenarioList.AddRange(PlayerPrefs.GetString(ScenarioKey).Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

    public static void DeleteTutorialInfo()
    {
        PlayerPrefs.DeleteKey(TutorialKey);
        PlayerPrefs.DeleteKey(ScenarioKey);
        PlayerPrefs.Save();
        instance._tutorialList.Clear();
        instance._scenarioList.Clear();
    }

    public bool IsCompletedTutorial(TutorialNo tutorialNo)
    {
        return _tutorialList.Contains(((int)tutorialNo).ToString());
    }

    /// <summary>
    /// Keeps the tutorial as completed and tells the game server (CLEAR_TUTORIAL). A tutorial with a
    /// reward (TableTutorialReward), which the server mails, has it told by the direction chain once
    /// the server has answered.
    /// </summary>
    public void CompleteTutorial(TutorialNo tutorialNo)
    {
        if (IsCompletedTutorial(tutorialNo))
            return;

        KeepCompletedTutorial(tutorialNo);
        creatures.Request request = new creatures.Request();
        request.tutorial_no = (int)tutorialNo;
        NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.CLEAR_TUTORIAL, request, msg =>
        {
            if (TableTutorialReward.IsHaveReward((int)tutorialNo))
                DirectionFlags.instance.AddTutorial((int)tutorialNo);
        }, false);
    }

    /// <summary>
    /// Keeps the tutorial as completed on this device only, e.g. one the server already has.
    /// </summary>
    public void KeepCompletedTutorial(TutorialNo tutorialNo)
    {
        if (IsCompletedTutorial(tutorialNo))
            return;

        _tutorialList.Add(((int)tutorialNo).ToString());
        PlayerPrefs.SetString(TutorialKey, string.Join(",", _tutorialList));
        PlayerPrefs.Save();
    }

    public bool IsCompleteScenario(string scenarioName)
    {
        return _scenarioList.Contains(scenarioName);
    }

    public void CompleteScenario(ScenarioNo scenarioNo)
    {
        AddScenarioProcess(scenarioNo.ToString());
        SaveScenarioProcess();
    }

    public void AddScenarioProcess(string scenarioName)
    {
        if (false == _scenarioList.Contains(scenarioName))
            _scenarioList.Add(scenarioName);
    }

    public void SaveScenarioProcess()
    {
        PlayerPrefs.SetString(ScenarioKey, string.Join(",", _scenarioList));
        PlayerPrefs.Save();
    }
}
