/*
 * Reports a cleared challenge tower floor and shows the server's verdict. RequestClear builds one
 * request from the current dungeon, region and dungeon type, and from every blue-team creature's
 * base stats and growth levels, then sends it as CLEAR_CHALLENGE_TOWER.
 * ResponseClearChallengeTower either hands a flagged account to the hack warning or fills the
 * floor, grade and reward parts, credits the rewards and takes the server's gold and gem totals.
 * RequestClear must run first, since nothing else opens the popup. Both buttons store a result
 * state in StorageDungeon and then leave for the contents scene.
 */
using System.Collections.Generic;
using Creatures;
using UnityEngine;

/// <summary>
/// Result of a challenge tower floor: reports the clear to the server and opens on its answer
/// with the floor, its clear grade and the first-clear reward; its buttons go back to the lobby or
/// try the floor again.
/// </summary>
public class ChallengeTowerResultPopup : PopupBase
{
    /// <summary>
    /// Part ids start at 1 and count up in order, so inserting or reordering a member shifts the
    /// ids that every later member looks up.
    /// </summary>
    enum Parts
    {
        MainButton = 1,
        RetryButton,
        FloorLabel,
        GradeLabel,
        Reward,
    }

    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.MainButton).onClick, MainDungeon);
        EventDelegate.Add(GetPart<UIButton>(Parts.RetryButton).onClick, RetryDungeon);
    }

    public void MainDungeon()
    {
        // Both buttons make the same scene change, and the stored result state is their only
        // difference, so it must be set before GotoContentsScene.
        GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.MainView;
        GameHandler.dungeonUI.GotoContentsScene();
    }

    public void RetryDungeon()
    {
        GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.AgainDungeon;
        GameHandler.dungeonUI.GotoContentsScene();
    }

    /// <summary>
    /// Reports the cleared floor with the team's stats; the popup opens on the answer.
    /// </summary>
    public void RequestClear()
    {
        creatures.Request request = new creatures.Request();
        request.challenge_tower_info = new creatures.Request.ChallengeTower();
        request.challenge_tower_info.dungeon_id = GameHandler.data._currentDungeonNo;
        request.challenge_tower_info.region_id = GameHandler.data._currentRegionNo;
        request.challenge_tower_info.dungeon_type = (int)GameHandler.data.regionType;
        request.read_data = new List<creatures.Request.ReadData>();
        // One ReadData entry is sent for each blue-team creature, with base attack, defence, hp
        // and critical chance from Util.GameContents and its level, plus level and transcendence
        // level.
        foreach (CreatureActivatior creature in GameHandler.data.blueTeamCreatures)
        {
            CreatureData data = creature.GetCreatureGameData().creaturedata;
            creatures.Request.ReadData readData = new creatures.Request.ReadData();
            readData.creature_id = data.creatureId;
            readData.attack = Util.GameContents.GetCreatureBaseAttack(data);
            readData.defence = Util.GameContents.GetCreatureBaseDefense(data);
            readData.hp = Util.GameContents.GetCreatureBaseHp(data);
            readData.critical = Util.GameContents.GetCreatureCriticalChance(data);
            readData.level = data.level;
            readData.plus_level = data.upgradePlus;
            readData.transcendence_level = data.transLevel;
            request.read_data.Add(readData);
        }

        SendGameServer(creatures.C2S_Command.CLEAR_CHALLENGE_TOWER, request, ResponseClearChallengeTower, false);
    }

    void ResponseClearChallengeTower(creatures.Response msg)
    {
        // A cheated-user error opens the hack warning and returns before the popup opens, so no
        // reward is credited and gold and gem are left unchanged.
        if (msg.error_code == (int)ZErrorRules.Z_CHEATED_USER)
        {
            GameHandler.dungeonUI.OpenHackWarningPopup();
            return;
        }

        OpenPopup(false);
        GetPart<UILabel>(Parts.FloorLabel).text = Util.Localize.GetLocalizeText("ChTw_FloorCleared", TableDungeon.GetDungeonName(GameHandler.data._currentDungeonNo));
        // Only the first entry of challenge_tower_info_list is read. The grade's enum name builds
        // the localization key, so a grade named S gives "ChTw_Grade_S", and a number with no enum
        // member gives its digits instead.
        creatures.ChallengeTowerClearGradeType grade = (creatures.ChallengeTowerClearGradeType)msg.challenge_tower_info_list[0].challenge_tower_clear_grade;
        GetPart<UILabel>(Parts.GradeLabel).text = Localization.Get("ChTw_Grade_" + grade);

        // The first clear's reward; a floor cleared before gives none.
        GameObject reward = GetPart<GameObject>(Parts.Reward);
        reward.SetActive(0 < msg.rewards.Count);
        // Every reward is credited to StorageUser, but the one icon and count are overwritten on
        // each pass, so with several rewards only the last one is shown.
        foreach (creatures.Response.Reward item in msg.rewards)
        {
            GSingleton<StorageUser>.instance.AddReward(item);
            reward.GetComponent<UISprite>().spriteName = Util.GameContents.GetItemTypeSpriteName((ItemType)item.type, item.value);
            UI.GetUIChildList<UILabel>(reward)[0].text = Util.Text.StringFormat("x", item.value.AddThousandComma());
        }
        // Gold and gem are replaced by the server's totals rather than added to, so they stay
        // correct whatever AddReward did to them.
        GSingleton<StorageUser>.instance.gold = msg.server_gold;
        GSingleton<StorageUser>.instance.gem = msg.server_gem;
    }
}
