using System.Collections.Generic;
using Creatures;
using UnityEngine;

/// <summary>
/// A shared inventory part (AttachUIBase): one portrait per owned creature or item, in the
/// stored sort order, less the hidden ids, under the grid part. A portrait's click runs the
/// function the borrower set (SetPortraitFunc), or else opens its detail popup; selectedIds are
/// the ids the borrower picked, shown selected. The sell button opens the bulk-sell view.
/// </summary>
public abstract class Inventory : AttachUIBase
{
    enum Parts
    {
        Grid = 1,
        SellButton,
    }

    public InventoryType inventoryType = InventoryType.CreatureInv;
    public bool isTouchEnable = true;
    public List<int> selectedIds = new List<int>();
    public List<int> invenIds = new List<int>();

    protected List<SlotBase> _portraits = new List<SlotBase>();
    protected bool _isSelectMode = false;
    protected List<int> _hideIds = new List<int>();

    private bool _isInitialize = false;
    private UIGrid _grid;
    private UIScrollView _scrollView;
    private UIButton _sellButton;
    private EventDelegate.Callback _portraitFunc = null;

    /// <summary>
    /// The ids this inventory holds, in their stored sort order.
    /// </summary>
    protected abstract List<int> GetAllIds();

    protected abstract SlotBase CreatePortrait(Transform parent);

    /// <summary>
    /// Shows the owned creature or item id on the portrait, with its state.
    /// </summary>
    protected abstract void SetPortrait(SlotBase portrait, int id);

    protected abstract void OpenDetailPopup();

    protected abstract void SortStorage();

    /// <summary>
    /// Whether the owned id is hidden by type; baseId is the creature or item the borrower works
    /// on (-1 for none), for the types that compare with it.
    /// </summary>
    protected abstract bool IsHidden(int id, InvenHideType type, int baseId);

    /// <summary>
    /// The owned ids that type hides.
    /// </summary>
    public List<int> GetHideIds(InvenHideType type)
    {
        return GetHideIds(-1, type);
    }

    /// <summary>
    /// baseId itself, and the owned ids that any of types hides.
    /// </summary>
    protected List<int> GetHideIds(int baseId, params InvenHideType[] types)
    {
        List<int> hideIds = new List<int>();

        foreach (int id in GetAllIds())
        {
            if (id == baseId || System.Array.Exists(types, type => IsHidden(id, type, baseId)))
            {
                hideIds.Add(id);
            }
        }

        return hideIds;
    }

    /// <summary>
    /// isSelectMode: the borrower picks portraits (feed, material); outside it the sell button
    /// shows. hideIds are left out of the list.
    /// </summary>
    public void SetInvenType(bool isSelectMode, int[] hideIds)
    {
        _isSelectMode = isSelectMode;
        _hideIds = new List<int>(hideIds);
        selectedIds.Clear();
    }

    /// <summary>
    /// Makes the portraits again from storage, and marks the selected ones.
    /// </summary>
    public virtual void RefreshAllDeckWithCheckState()
    {
        Initialize();

        invenIds.Clear();
        foreach (int id in GetAllIds())
        {
            if (false == _hideIds.Contains(id))
            {
                invenIds.Add(id);
            }
        }

        while (_portraits.Count < invenIds.Count)
        {
            SlotBase portrait = CreatePortrait(_grid.transform);
            portrait.name = string.Format("{0:D3}_Portrait", _portraits.Count);
            _portraits.Add(portrait);
        }

        for (int i = 0; i < _portraits.Count; ++i)
        {
            bool isShown = i < invenIds.Count;
            _portraits[i].gameObject.SetActive(isShown);

            if (isShown)
            {
                SetPortrait(_portraits[i], invenIds[i]);
                _portraits[i].SelectSlot(selectedIds.Contains(invenIds[i]));
            }
        }

        SetPortraitClick();
        _grid.Reposition();
    }

    public void SetPortraitFunc(EventDelegate.Callback func)
    {
        _portraitFunc = func;
        SetPortraitClick();
    }

    /// <summary>
    /// Clicks open the detail popup again.
    /// </summary>
    public void ResetPortraitCallFunc()
    {
        SetPortraitFunc(null);
    }

    public void ResetPosition()
    {
        Initialize();

        if (null != _scrollView)
        {
            _scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Sorts the stored list again, as it was last sorted, and shows it.
    /// </summary>
    public void EquipSort()
    {
        SortStorage();
        RefreshAllDeckWithCheckState();
    }

    /// <summary>
    /// The sell button shows outside select mode, while there is something to sell.
    /// </summary>
    public void SetSellButton()
    {
        Initialize();
        _sellButton.gameObject.SetActive(false == _isSelectMode && 0 < invenIds.Count);
    }

    protected int GetPortraitIndex(int id)
    {
        return invenIds.IndexOf(id);
    }

    private void Initialize()
    {
        if (_isInitialize)
        {
            return;
        }

        _isInitialize = true;
        Dictionary<int, GameObject> parts = UI.GetUIChildList<GameObject>(gameObject);
        _grid = parts[(int)Parts.Grid].GetComponent<UIGrid>();
        _scrollView = parts[(int)Parts.Grid].GetComponent<UIScrollView>();
        _sellButton = parts[(int)Parts.SellButton].GetComponent<UIButton>();
        EventDelegate.Add(_sellButton.onClick, OpenSellView);
    }

    private void SetPortraitClick()
    {
        for (int i = 0; i < invenIds.Count && i < _portraits.Count; ++i)
        {
            _portraits[i].SetSlotCallFunc(null);
            _portraits[i].SetSlotCallFunc(new EventDelegate(OnClickPortrait));
        }
    }

    private void OnClickPortrait()
    {
        if (false == isTouchEnable)
        {
            return;
        }

        if (null != _portraitFunc)
        {
            _portraitFunc();
        }
        else
        {
            OpenDetailPopup();
        }
    }

    private void OpenSellView()
    {
        MuiltipleSellView view = ContentsViewBase.GetView<MuiltipleSellView>(ViewNo.MultipleSell);
        view.type = inventoryType;
        view.OpenView();
    }
}
