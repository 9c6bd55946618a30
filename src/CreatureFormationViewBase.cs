using Creatures;
using UnityEngine;

/// <summary>
/// Base of the views that show a team: parts 10 to 13 are the portraits of the four formation
/// slots (Leader first). Subclasses read their own parts in OnInitializeFormationView.
/// </summary>
public abstract class CreatureFormationViewBase : ContentsViewBase
{
    private const int FormationSlotPart = 10;
    private const int FormationSlotCount = 4;

    private IconPortrait[] _formationSlots = new IconPortrait[FormationSlotCount];

    public abstract void OnInitializeFormationView();

    public override void OnInitialize()
    {
        for (int i = 0; i < FormationSlotCount; ++i)
        {
            _formationSlots[i] = GetPart<IconPortrait>(FormationSlotPart + i);
        }

        OnInitializeFormationView();
    }

    /// <summary>
    /// Shows the deck's creature in each slot; an empty slot shows empty.
    /// </summary>
    public void SetCreatureByFormationDeck(FormationDeck deck)
    {
        for (int i = 0; i < FormationSlotCount; ++i)
        {
            CreatureData creature = null == deck ? null : deck.creaturesInDeck[i];
            _formationSlots[i].SetPortrait(creature);

            if (null == creature)
            {
                _formationSlots[i].ChangeState(PortraitState.Empty);
            }
        }
    }
}
