using System.Collections.Generic;
using Creatures;
using UnityEngine;

/// <summary>
/// The shared team part (AttachUIBase): the four formation slots (parts 10 to 13, Leader first)
/// show the current team, or the custom (arena) team once SetCustomFormationDeck set it. A slot's
/// click runs the borrower's function. Arrows (parts 20 to 23) point at the empty slots a picked
/// creature can go to; the unequip button hands the picked slot to the borrower's method; the
/// reset button runs the borrower's reset functions.
/// </summary>
public class CreatureDeck : AttachUIBase
{
    enum Parts
    {
        ElementalIcon = 1,
        UnequipButton,
        ResetButton,
        ArenaModeUI,
        FormationSlot = 10,
        EmptySlotArrow = 20,
    }

    private const int FormationSlotCount = 4;

    private AnimationPortrait[] _slots = null;
    private GameObject[] _arrows = new GameObject[FormationSlotCount];
    private UISprite _elementalIcon;
    private UIButton _unequipButton;
    private GameObject _arenaModeUI;

    private FormationDeck _deck = null;
    private Formation _pickedFormation = Formation.None;
    private EventDelegate.Callback _portraitFunc = null;
    private EventDelegate.Callback _changeFormationFunc = null;
    private EventDelegate.Callback[] _resetInvenFuncs = new EventDelegate.Callback[0];
    private EventDelegate _unequipFunc = null;

    public override void Attach(Transform parentTrs)
    {
        base.Attach(parentTrs);
        Initialize();
        _deck = FormationDeck.current;
        ShowDeck();
    }

    public void EnableArenaModeUI(bool isArenaMode)
    {
        Initialize();
        _arenaModeUI.SetActive(isArenaMode);
    }

    /// <summary>
    /// The custom team is made from the creature ids of each slot (0 for empty), and shown.
    /// </summary>
    public void SetCustomFormationDeck(List<int> creatureIds)
    {
        StorageUser user = GSingleton<StorageUser>.instance;

        for (int i = 0; i < FormationSlotCount; ++i)
        {
            int creatureId = i < creatureIds.Count ? creatureIds[i] : 0;
            user.customFormationDeck.SetFormationDeck(0 < creatureId ? user.GetCreatureDataAsNo(creatureId) : null, (Formation)i);
        }

        _deck = user.customFormationDeck;
        ShowDeck();
    }

    public void SetPortraitFunc(EventDelegate.Callback func)
    {
        _portraitFunc = func;
    }

    /// <summary>
    /// func runs each time the team is shown again after a change.
    /// </summary>
    public void SetChangeFormationFunc(EventDelegate.Callback func)
    {
        _changeFormationFunc = func;
    }

    public void SetResetInvenDelegate(EventDelegate.Callback[] funcs)
    {
        _resetInvenFuncs = funcs;
    }

    /// <summary>
    /// The unequip button calls target's method methodName with the picked slot's Formation.
    /// </summary>
    public void EnableUnequipListButton(bool isEnable, MonoBehaviour target, string methodName)
    {
        Initialize();
        _unequipButton.gameObject.SetActive(isEnable);
        _unequipFunc = new EventDelegate(target, methodName);
    }

    /// <summary>
    /// Arrows show on the empty slots; formation is the slot picked (None for a creature from the
    /// inventory), which the unequip button acts on.
    /// </summary>
    public void EnableEmptySlotArrow(bool isEnable, Formation formation)
    {
        Initialize();
        _pickedFormation = formation;

        for (int i = 0; i < FormationSlotCount; ++i)
        {
            _arrows[i].SetActive(isEnable && null != _deck && null == _deck.creaturesInDeck[i]);
        }
    }

    /// <summary>
    /// Shows the team again; dungeonElemental (from 0) is the element of the dungeon it will
    /// fight in.
    /// </summary>
    public void RefreshDeck(int dungeonElemental)
    {
        Initialize();
        _elementalIcon.spriteName = Util.ElementalData.GetIconName(dungeonElemental + 1);
        ShowDeck();

        if (null != _changeFormationFunc)
        {
            _changeFormationFunc();
        }
    }

    public void ResetSelected()
    {
        Initialize();
        EnableEmptySlotArrow(false, Formation.None);

        foreach (AnimationPortrait slot in _slots)
        {
            slot.SelectSlot(false);
        }
    }

    public AnimationPortrait GetPortraitAnimation(Formation formation)
    {
        Initialize();
        return _slots[(int)formation];
    }

    private void ShowDeck()
    {
        for (int i = 0; i < FormationSlotCount; ++i)
        {
            CreatureData creature = null == _deck ? null : _deck.creaturesInDeck[i];
            _slots[i].SetPortrait(creature);
            _slots[i].portraitFormation = (Formation)i;

            if (null == creature)
            {
                _slots[i].ChangeState(PortraitState.Empty);
            }

            _slots[i].SetSlotCallFunc(null);
            _slots[i].SetSlotCallFunc(new EventDelegate(OnClickSlot));
        }
    }

    private void OnClickSlot()
    {
        if (null != _portraitFunc)
        {
            _portraitFunc();
        }
    }

    private void OnClickUnequip()
    {
        if (Formation.None == _pickedFormation || null == _unequipFunc)
        {
            return;
        }

        _unequipFunc.parameters[0].value = _pickedFormation;
        _unequipFunc.Execute();
    }

    private void OnClickReset()
    {
        foreach (EventDelegate.Callback func in _resetInvenFuncs)
        {
            func();
        }
    }

    private void Initialize()
    {
        if (null != _slots)
        {
            return;
        }

        Dictionary<int, GameObject> parts = UI.GetUIChildList<GameObject>(gameObject);
        _slots = new AnimationPortrait[FormationSlotCount];

        for (int i = 0; i < FormationSlotCount; ++i)
        {
            _slots[i] = parts[(int)Parts.FormationSlot + i].GetComponent<AnimationPortrait>();
            _arrows[i] = parts[(int)Parts.EmptySlotArrow + i];
        }

        _elementalIcon = parts[(int)Parts.ElementalIcon].GetComponent<UISprite>();
        _unequipButton = parts[(int)Parts.UnequipButton].GetComponent<UIButton>();
        _arenaModeUI = parts[(int)Parts.ArenaModeUI];
        EventDelegate.Add(_unequipButton.onClick, OnClickUnequip);
        EventDelegate.Add(parts[(int)Parts.ResetButton].GetComponent<UIButton>().onClick, OnClickReset);
    }
}
