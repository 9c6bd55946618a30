using System.Collections.Generic;
using Creatures;
using UnityEngine;

/// <summary>
/// The battle's skill tooltip over a portrait: the skill's name and description at its level,
/// and a use button. OpenSkillTooltip opens it, or closes it when it is open. The use button
/// closes it (running the close function while it still counts as open) and then uses the skill.
/// </summary>
public class CreatureSkillTooltip : MonoBehaviour
{
    enum Parts
    {
        Name = 1,
        Description,
        UseButton,
    }

    public SkillTooltipState skillTooltipState = SkillTooltipState.Close;

    private UILabel _name;
    private UILabel _description;
    private UIButton _useButton;
    private EventDelegate.Callback _useFunc;
    private EventDelegate.Callback _closeFunc;

    public bool IsOpen()
    {
        return SkillTooltipState.Open == skillTooltipState;
    }

    public void OpenSkillTooltip(int skillId, int skillLevel, int skillUpgradeLevel, EventDelegate.Callback useFunc, EventDelegate.Callback closeFunc, InGamePortrait portrait)
    {
        Initialize();

        if (IsOpen())
        {
            Close();
            return;
        }

        _useFunc = useFunc;
        _closeFunc = closeFunc;

        _name.text = TableCreatureSkill.GetName(skillId);
        _description.text = string.Format(TableCreatureSkill.GetDescription(skillId),
            Util.GameContents.GetSkillValue(skillId, skillLevel, skillUpgradeLevel),
            Util.GameContents.GetSkillMulti(skillId, skillLevel, skillUpgradeLevel),
            Util.GameContents.GetSkillRatio(skillId, skillLevel, skillUpgradeLevel));

        transform.localPosition = new Vector3(portrait.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        skillTooltipState = SkillTooltipState.Open;
        SetChildrenActive(true);
    }

    /// <summary>
    /// Whether the skill can be used now.
    /// </summary>
    public void SetEnableState(bool isEnable)
    {
        Initialize();
        _useButton.isEnabled = isEnable;
    }

    private void UseSkill()
    {
        if (null != _closeFunc)
        {
            _closeFunc();
        }

        Close();

        if (null != _useFunc)
        {
            _useFunc();
        }
    }

    private void Close()
    {
        skillTooltipState = SkillTooltipState.Close;
        SetChildrenActive(false);
    }

    private void SetChildrenActive(bool isActive)
    {
        _name.gameObject.SetActive(isActive);
        _description.gameObject.SetActive(isActive);
        _useButton.gameObject.SetActive(isActive);
    }

    private void Initialize()
    {
        if (null != _name)
        {
            return;
        }

        Dictionary<int, GameObject> parts = UI.GetUIChildList<GameObject>(gameObject);
        _name = parts[(int)Parts.Name].GetComponent<UILabel>();
        _description = parts[(int)Parts.Description].GetComponent<UILabel>();
        _useButton = parts[(int)Parts.UseButton].GetComponent<UIButton>();
        EventDelegate.Add(_useButton.onClick, UseSkill);
    }
}
