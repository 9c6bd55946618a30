using Creatures;

/// <summary>
/// Achievement row: name, description, progress against the table's target and the gem reward.
/// The reward button works once the target is reached; a value of -1 marks an achievement that
/// is done, whose row shows it complete.
/// </summary>
public class AchievementsSimpleInfo : SimpleInfoBase
{
    private enum Parts
    {
        Background = 0,
        Title,
        Contents,
        RewardButton,
        RewardCount,
        Progress,
        CompleteLabel,
    }

    private UILabel _title;
    private UILabel _contents;
    private UIButton _rewardButton;
    private UILabel _rewardCount;
    private UILabel _progress;
    private UILabel _completeLabel;

    public static new AchievementsSimpleInfo current
    {
        get { return (AchievementsSimpleInfo)_current; }
    }

    protected override void OnInitialize()
    {
        _title = GetPart<UILabel>(Parts.Title);
        _contents = GetPart<UILabel>(Parts.Contents);
        _rewardButton = GetPart<UIButton>(Parts.RewardButton);
        _rewardCount = GetPart<UILabel>(Parts.RewardCount);
        _progress = GetPart<UILabel>(Parts.Progress);
        _completeLabel = GetPart<UILabel>(Parts.CompleteLabel);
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
        AchievementsData data = (AchievementsData)pure;
        int target = TableAchievement.GetValue(data.tableNo);
        bool isDone = -1 == data.value;

        _title.text = TableAchievement.GetName(data.tableNo);
        _contents.text = TableAchievement.GetAcheivementDescription(data.tableNo);
        _rewardCount.text = "x" + TableAchievement.GetAcheiveRewardGem(data.tableNo);
        _progress.text = (isDone ? target : data.value) + "/" + target;

        _rewardButton.gameObject.SetActive(false == isDone);
        _rewardButton.isEnabled = target <= data.value;
        _completeLabel.gameObject.SetActive(isDone);
    }
}
