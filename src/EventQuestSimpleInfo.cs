using Creatures;

/// <summary>
/// Event quest row: the quest's description, progress against the tier's target and the reward
/// button, which works once the target is reached. A value of -1 marks an ended quest, shown
/// without the button.
/// </summary>
public class EventQuestSimpleInfo : SimpleInfoBase
{
    private enum Parts
    {
        Background = 0,
        Contents,
        RewardButton,
        Progress,
        EndMark,
    }

    private UILabel _contents;
    private UIButton _rewardButton;
    private UILabel _progress;
    private UnityEngine.GameObject _endMark;

    public static new EventQuestSimpleInfo current
    {
        get { return (EventQuestSimpleInfo)_current; }
    }

    protected override void OnInitialize()
    {
        _contents = GetPart<UILabel>(Parts.Contents);
        _rewardButton = GetPart<UIButton>(Parts.RewardButton);
        _progress = GetPart<UILabel>(Parts.Progress);
        _endMark = GetPart<UnityEngine.GameObject>(Parts.EndMark);
    }

    /// <summary>
    /// The row makes itself current before del runs, so del reads this row's data.
    /// </summary>
    public void SetRewardButtonFunc(EventDelegate del)
    {
        _rewardButton.onClick.Clear();
        EventDelegate.Add(_rewardButton.onClick, SetCurrent);
        EventDelegate.Add(_rewardButton.onClick, del);
    }

    protected override void OnSetSimpleInfo(DataStructBase pure)
    {
        EventQuestData data = (EventQuestData)pure;
        int need = TableEventQuest.GetFunctionValue(data.tier);
        bool isEnd = -1 == data.value;

        _contents.text = TableEventQuest.GetDescription(data.tier);
        _progress.text = isEnd ? string.Empty : data.value + "/" + need;

        _rewardButton.gameObject.SetActive(false == isEnd);
        _rewardButton.isEnabled = need <= data.value;
        _endMark.SetActive(isEnd);
    }
}
