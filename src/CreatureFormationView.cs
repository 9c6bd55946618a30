using System.Collections.Generic;
using Creatures;
using UnityEngine;

/// <summary>
/// The lobby's team panel (LayoutRoot.creatureFormationView): its parts 0 to 3 are the portraits
/// of the four formation slots, Leader first. The main view shows it while it is open.
/// </summary>
public class CreatureFormationView : MonoBehaviour
{
    private Dictionary<int, IconPortrait> _formationSlots = null;

    public void SetActiveFormationDeck(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void SetCreatureFormationView(FormationDeck deck)
    {
        if (null == _formationSlots)
        {
            _formationSlots = UI.GetUIChildList<IconPortrait>(gameObject);
        }

        foreach (KeyValuePair<int, IconPortrait> slot in _formationSlots)
        {
            CreatureData creature = null == deck ? null : deck.creaturesInDeck[slot.Key];
            slot.Value.SetPortrait(creature);

            if (null == creature)
            {
                slot.Value.ChangeState(PortraitState.Empty);
            }
        }
    }
}
