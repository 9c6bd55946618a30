using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The challenge arena lobby, opened by ChallengeModeView once GET_CHALLENGE_ARENA_INFO has
/// stored the arena data: the player's best score, ranking and waves, the arena deck, the deck,
/// ranking and reward popups, and the start button that enters the arena battle
/// (ENTER_CHALLENGE_ARENA, then the Dungeon scene).
/// </summary>
public class ChallengeArenaView : ContentsViewBase
{
    private enum Parts
    {
        DeckButton = 1,
        RankingButton,
        RewardButton,
        StartButton,
        MaxScore,
        MyRanking,
        WaveCount,
        DeckParent,
    }

    private UILabel _maxScore;
    private UILabel _myRanking;
    private UILabel _waveCount;
    private GameObject _deckParent;
    private List<IconPortrait> _deckPortraits = new List<IconPortrait>();

    public override void OnInitialize()
    {
        _maxScore = GetPart<UILabel>(Parts.MaxScore);
        _myRanking = GetPart<UILabel>(Parts.MyRanking);
        _waveCount = GetPart<UILabel>(Parts.WaveCount);
        _deckParent = GetPart<GameObject>(Parts.DeckParent);

        foreach (GameObject slot in UI.GetUIChildList<GameObject>(_deckParent).Values)
        {
            _deckPortraits.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", slot.transform).GetComponent<IconPortrait>());
        }

        EventDelegate.Add(GetPart<UIButton>(Parts.DeckButton).onClick, () => PopupBase.GetPopup(PopupUINo.ChallengeArenaDeckPopup).OpenPopup(true));
        EventDelegate.Add(GetPart<UIButton>(Parts.RankingButton).onClick, OpenRankingPopup);
        EventDelegate.Add(GetPart<UIButton>(Parts.RewardButton).onClick, () => PopupBase.GetPopup(PopupUINo.ChallengeArenaRewardPopup).OpenPopup(false));
        EventDelegate.Add(GetPart<UIButton>(Parts.StartButton).onClick, EnterArena);
    }

    public override void OpenView()
    {
        base.OpenView();

        StorageUser user = GSingleton<StorageUser>.instance;
        _maxScore.text = user.arenaMaxScore.ToString();
        _myRanking.text = 0 >= user.arenaMyRanking ? "-" : user.arenaMyRanking.ToString();
        _waveCount.text = user.arenaWaveCount.ToString();

        RefreshDeck();
    }

    /// <summary>
    /// The lobby's buttons by part number (for the tutorial's arrow).
    /// </summary>
    public UIButton GetButton(int index)
    {
        return GetPart<UIButton>(index);
    }

    /// <summary>
    /// Shows the arena deck as it is stored, one portrait a slot.
    /// </summary>
    public void RefreshDeck()
    {
        List<int> deck = GSingleton<StorageUser>.instance.arenaDeckInfoList;

        for (int i = 0; i < _deckPortraits.Count; ++i)
        {
            bool isFilled = i < deck.Count && 0 < deck[i];
            _deckPortraits[i].gameObject.SetActive(isFilled);

            if (isFilled)
            {
                _deckPortraits[i].SetPortraitFromCreatureID(deck[i]);
            }
        }
    }

    /// <summary>
    /// Hides the deck while a reward direction plays over the lobby.
    /// </summary>
    public void DeckOff()
    {
        _deckParent.SetActive(false);
    }

    /// <summary>
    /// Shows the deck again and goes back to the wave rewards the direction came from.
    /// </summary>
    public void DeckOnAndWavePopup()
    {
        _deckParent.SetActive(true);

        ChallengeArenaRewardPopup popup = (ChallengeArenaRewardPopup)PopupBase.GetPopup(PopupUINo.ChallengeArenaRewardPopup);
        popup.OpenPopup(ChallengeArenaRewardPopup.ARENA_REWARDTYPE.WAVE, false);
    }

    /// <summary>
    /// Comes back to the arena: the arena data again, then this view, as from the challenge hub.
    /// </summary>
    public void AgainChallengeArena()
    {
        GetView<ChallengeModeView>(ViewNo.ChallengeModeView).OpenArenaView();
    }

    private void OpenRankingPopup()
    {
        ChallengeArenaRankingPopup popup = (ChallengeArenaRankingPopup)PopupBase.GetPopup(PopupUINo.ChallengeArenaRankingPopup);
        popup.OpenPopup(false);
        popup.SetPopup();
    }

    private void EnterArena()
    {
        if (0 == GSingleton<StorageUser>.instance.arenaDeckInfoList.Count)
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "Cont_EmptyDeck", false);
            return;
        }

        creatures.Request request = new creatures.Request();
        request.serial = 1;
        SendGameServer(creatures.C2S_Command.ENTER_CHALLENGE_ARENA, request, ResponseEnterArena, false);
    }

    private void ResponseEnterArena(creatures.Response msg)
    {
        StorageDungeon dungeon = GSingleton<StorageDungeon>.instance;
        dungeon.SetCurrentDungeonData(dungeon.currentRegionNo,
                                      dungeon.currentDungeonNo,
                                      msg.dungeon_info.area_data_ids,
                                      msg.dungeon_info.dropped_creature,
                                      msg.dungeon_info.dropped_item);
        dungeon.waveTableIndexList = TableChallengeArenaWaveSetting.GetTableNoList();

        dungeon.lastViewNo = ViewNo.ChallengeArenaView;
        dungeon.lastRegion = RegionType.ChallengeArena;
        dungeon.dungeonProcessorType = DungeonProcessorType.ChallengeArenaDungeon;

        StartCoroutine(GoToDungeonCoroutine());
    }

    /// <summary>
    /// Fades to black, then changes to the Dungeon scene, as the tower does.
    /// </summary>
    private IEnumerator GoToDungeonCoroutine()
    {
        MonoSingleton<Directors>.instance.ScreenColorTo(new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1f), 0.1f, 0f);
        Directors._isFadeOut = true;
        yield return new WaitForSeconds(0.2f);

        SceneChanger.ChangeScene(SceneList.Dungeon);
    }
}
