using System.Collections.Generic;
using Creatures;

/// <summary>
/// The creature inventory part that popups borrow (arena deck, guild upgrade request). With
/// isCustomDeckCheck a creature counts as equipped when it is in the custom (arena) deck; the
/// decks given to RefreshInventory count too.
/// </summary>
public class CreatureInventoryPopup : CreatureInventory
{
    public bool isCustomDeckCheck = false;

    private FormationDeck[] _otherDecks = new FormationDeck[0];

    public List<int> creatureIds
    {
        get { return invenIds; }
    }

    public List<int> selectedCreatureIds
    {
        get { return selectedIds; }
    }

    protected override bool IsInDeck(int creatureId)
    {
        if (FormationDeck.IsInMyDecks(creatureId, isCustomDeckCheck))
        {
            return true;
        }

        foreach (FormationDeck deck in _otherDecks)
        {
            if (deck.IsInDeck(creatureId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shows every owned creature, marking those in decks as equipped.
    /// </summary>
    public void RefreshInventory(FormationDeck[] decks)
    {
        _otherDecks = decks;
        SetInvenType(false, new int[0]);
        RefreshAllDeckWithCheckState();
    }

    /// <summary>
    /// Marks again the creatures of the arena deck after it changed.
    /// </summary>
    public void RefreshArenaDeck()
    {
        RefreshAllDeckWithCheckState();
    }

    public void EnableAllPortrait()
    {
        for (int i = 0; i < creatureIds.Count; ++i)
        {
            GetPortrait(i).EnablePortrait(true);
        }
    }

    public void ResetSelected()
    {
        selectedIds.Clear();

        for (int i = 0; i < creatureIds.Count; ++i)
        {
            GetPortrait(i).SelectSlot(false);
        }
    }
}
