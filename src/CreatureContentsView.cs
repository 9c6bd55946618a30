using Creatures;
using creatures;
using UnityEngine;

/// <summary>
/// The creature inventory tab: the current team in the four formation slots (parts 10 to 13,
/// Leader first) over the creature inventory. In deck setting mode a creature picked in the
/// inventory (SelectCreature) or a slot picked in the team (SelectFormation) is placed by the
/// next click on a slot or a creature; the done button leaves the mode and sends the team
/// (CHANGE_FORMATION). Outside it, clicks open the creature's popup. Opening it asks for the
/// creature tutorials (the team, level up, evolution, skill, item).
/// </summary>
public class CreatureContentsView : ContentsViewBase
{
    enum Parts
    {
        InventoryPos = 1,
        DoneButton,
    }

    private const int FormationSlotPart = 10;
    private const int FormationSlotCount = 4;

    private CreatureInventory _inventory;
    private IconPortrait[] _formationSlots = new IconPortrait[FormationSlotCount];
    private UIButton _doneButton;
    private bool _isDeckSettingMode = false;
    private int _selectedCreatureId = -1;
    private Formation _selectedFormation = Formation.None;

    public override void OnInitialize()
    {
        _doneButton = GetPart<UIButton>(Parts.DoneButton);
        EventDelegate.Add(_doneButton.onClick, () => SetDeckSettingMode(false, true));

        for (int i = 0; i < FormationSlotCount; ++i)
        {
            Formation formation = (Formation)i;
            _formationSlots[i] = GetPart<IconPortrait>(FormationSlotPart + i);
            _formationSlots[i].SetPortrait(null);
            _formationSlots[i].SetSlotCallFunc(new EventDelegate(() => OnClickFormation(formation)));
        }
    }

    public override void OpenView()
    {
        base.OpenView();

        _contentsFrame.OpenTabFrame(0, "Tab_Creature", "Tab_Weapon", "Tab_Protection", "Tab_Accessory", "Tab_Rune");
        _contentsFrame.SetTabdelegate(
            null,
            GetView(ViewNo.WeaponInventory).OpenView,
            GetView(ViewNo.ProtectionInventory).OpenView,
            GetView(ViewNo.AccessoryInventory).OpenView,
            GetView(ViewNo.RuneInventory).OpenView);

        _inventory = (CreatureInventory)AddAttachUI(AttachUINo.CreatureInventory, GetPart<Transform>(Parts.InventoryPos));
        _inventory.inventoryType = InventoryType.CreatureInv;
        _isDeckSettingMode = false;
        SetDeckSettingMode(false, true);
        MonoSingleton<TutorialHandler>.instance.CheckRunTutorial(TutorialUINo.CreatureContentsView);
    }

    public void SetDeckSettingMode(bool isSettingMode, bool isInventoryTouchEnable)
    {
        bool isLeaving = _isDeckSettingMode && false == isSettingMode;
        _isDeckSettingMode = isSettingMode;
        _doneButton.gameObject.SetActive(isSettingMode);

        _inventory.SetInvenType(isSettingMode, new int[0]);
        _inventory.SetPortraitFunc(isSettingMode ? OnClickInventory : null);
        _inventory.isTouchEnable = isInventoryTouchEnable;
        ResetFormationSelection();
        _inventory.SetSellButton();
        _inventory.ResetPosition();

        if (isLeaving)
        {
            SendGameServer(C2S_Command.CHANGE_FORMATION, NewFormationRequest(), null);
        }
    }

    /// <summary>
    /// The creature creatureId waits to be placed in the slot clicked next.
    /// </summary>
    public void SelectCreature(int creatureId)
    {
        ResetFormationSelection();
        _selectedCreatureId = creatureId;
        _inventory.selectedIds.Add(creatureId);
        _inventory.RefreshAllDeckWithCheckState();
    }

    /// <summary>
    /// The slot holding creatureId waits to be moved to the slot or creature clicked next.
    /// </summary>
    public void SelectFormation(int creatureId)
    {
        ResetFormationSelection();
        _selectedFormation = FormationDeck.current.GetCreatureFormationById(creatureId);

        if (Formation.None != _selectedFormation)
        {
            _formationSlots[(int)_selectedFormation].SelectSlot(true);
        }
    }

    public void UnEquipCreature(Formation formation)
    {
        FormationDeck.current.UnEquipFormation(formation);
        ResetFormationSelection();
        SendGameServer(C2S_Command.CHANGE_FORMATION, NewFormationRequest(), null);
    }

    /// <summary>
    /// Nothing waits to be placed; the team and the inventory are shown again.
    /// </summary>
    public void ResetFormationSelection()
    {
        _selectedCreatureId = -1;
        _selectedFormation = Formation.None;

        for (int i = 0; i < FormationSlotCount; ++i)
        {
            CreatureData creature = FormationDeck.current.creaturesInDeck[i];
            _formationSlots[i].SetPortrait(creature);

            if (null == creature)
            {
                _formationSlots[i].ChangeState(PortraitState.Empty);
            }

            _formationSlots[i].SelectSlot(false);
        }

        if (null != _inventory)
        {
            _inventory.selectedIds.Clear();
            _inventory.RefreshAllDeckWithCheckState();
        }
    }

    private Request NewFormationRequest()
    {
        Request request = new Request();
        request.formation = FormationDeck.current.creaturesInSortedDeck;
        return request;
    }

    private void OnClickFormation(Formation formation)
    {
        if (false == _isDeckSettingMode)
        {
            CreatureData creature = FormationDeck.current.GetCreatureData(formation);
            if (null != creature)
            {
                ((CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup)).OpenPopup(creature);
            }
            return;
        }

        if (-1 != _selectedCreatureId)
        {
            FormationDeck.current.ChangeFormation(formation, _selectedCreatureId);
        }
        else if (Formation.None != _selectedFormation)
        {
            FormationDeck.current.ChangeFormation(formation, _selectedFormation);
        }
        else
        {
            SelectFormation(null == FormationDeck.current.GetCreatureData(formation) ? -1 : FormationDeck.current.GetCreatureData(formation).creatureId);
            return;
        }

        ResetFormationSelection();
    }

    private void OnClickInventory()
    {
        if (Formation.None != _selectedFormation)
        {
            FormationDeck.current.ChangeFormation(_selectedFormation, PortraitBase.current.creatureId);
            ResetFormationSelection();
        }
        else
        {
            SelectCreature(PortraitBase.current.creatureId);
        }
    }
}
