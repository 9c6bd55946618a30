/*
 * Shows the creature book as a paged, filterable grid of portraits. OnInitialize reads the
 * collection table into lookups ordered by sort value, wires the tab, page, sort-direction and
 * four filter menus, and builds a fixed pool of portraits laid out five to a row. OpenView asks
 * the game server for the book. The reply updates the book data and runs FilterCreature, which
 * rebuilds the filtered creature list and row-index list in matching order, recomputes the page
 * count and calls OpenPage. OpenPage binds the pool to the current page, and while the panel
 * scrolls DragFinished moves whole rows of the pool between top and bottom, so a page larger than
 * the pool can be shown.
 */
using System.Collections.Generic;
using creatures;
using UnityEngine;
using System;
using System.Text;

namespace Creatures
{
	public class CreatureBookView : ContentsViewBase {
		private enum Parts {
			TabParent = 1,
			SelectTab = 5,
			LabelInvenStack = 6,
			BookPoint = 7,
			PortraitsParent = 8,
			PageLabel = 10,
			PrevButton = 11,
			NextButton = 12,
			SortResetButton = 13,
			ChangeSortType = 14,
			SortButtonList = 15,
			ButtonSound = 16,
			NoFilterData = 20,
		}
		/// <summary>
		/// Child positions in the list fetched for the SortButtonList part; OnInitialize uses these
		/// values to index _sortButtonList.
		/// </summary>
		private enum SortButtonList {
			ElementalButton = 0,
			RarityButton = 1,
			GradeButton = 2,
			RaceButton = 3,
			SortTypeButton = 4
		}
		private Dictionary<int, UIButton> _tabList;
		private GameObject _selectTab;
		private UILabel _creatureStack;
		private UILabel _bookPoint;
		private GameObject _portraitParent;
		private UIPanel _portraitPanel;
		private UIScrollView _scrollView;
		private SpringPanel _spritePanel;
		/// <summary>
		/// Pool of portrait objects, created once in OnInitialize. Its rows are moved and rebound
		/// rather than creating one portrait per creature.
		/// </summary>
		private List<IconPortrait> _portraitList = new List<IconPortrait>();
		private float _gridSpacing = 0.1f;
		/// <summary>
		/// Pool size, always a whole number of rows; see the worked example in OnInitialize.
		/// </summary>
		private int _portraitLimitCount;
		private int _maxHorizontal = 5;
		/// <summary>
		/// Pool index of the first slot of the row now at the top. Each bottom recycle advances it
		/// by _maxHorizontal, and it wraps to 0 at _portraitLimitCount.
		/// </summary>
		private int _listCount;
		/// <summary>
		/// Creatures per page; replaced from the init table in OnInitialize.
		/// </summary>
		private int _showCreatureCount = 110;
		/// <summary>
		/// Number of page items covered from the page start through the bottom row. It is
		/// _portraitLimitCount after a reset and moves by one row per recycle.
		/// </summary>
		private int _showCount = 0;
		/// <summary>
		/// Page count; 1 when the filtered list is empty.
		/// </summary>
		private int _totalPage = -1;
		private int _currentPage = 1;
		private float _portraitSpace;
		/// <summary>
		/// Y of the bottom row. BottomFinished places the next row one _portraitSpace below it.
		/// </summary>
		private float _lastPosY;
		private UILabel _pageLabel;
		private UIButton _prevButton;
		private UIButton _nextButton;
		private UIButton _sortResetButton;

		private CreatureBookData _oldBookData = GSingleton<StorageUser>.instance.creatureBookData;
		private CreatureBookData _bookData = GSingleton<StorageUser>.instance.creatureBookData;
		/// <summary>
		/// Collection sort value mapped to creature number, iterated in ascending sort order.
		/// </summary>
		private SortedDictionary<int, int> _sortDicCreatureNoList = new SortedDictionary<int, int>();
		/// <summary>
		/// Collection sort value mapped to table row index, in the same order as
		/// _sortDicCreatureNoList.
		/// </summary>
		private SortedDictionary<int, int> _sortIndexAndIndex = new SortedDictionary<int, int>();
		/// <summary>
		/// Table row index (from 1) mapped to sort value. SetPortrait and BottomFinished only test
		/// its keys, as a bound on a position plus one.
		/// </summary>
		private Dictionary<int, int> _indexKeyList = new Dictionary<int, int>();
		/// <summary>
		/// Filtered creature numbers in display order; position i pairs with _indexAndSortIndex[i].
		/// </summary>
		private List<int> _creatureNoList = new List<int>();
		private List<int> _indexAndSortIndex = new List<int>();
		private Vector3 constraint = Vector3.zero;
		private Vector3 _tempVector = Vector3.zero;
		private float _tempFloat;
		private int _tempInt;
		private UIButton _changeSortTypeButton;
		private UISprite _changeSortTypeIcon;
		private UILabel _changeSortTypeLabel;
		private UIPlaySound _buttonSound;
		private GameObject _noFilterData;
		private Dictionary<int, GameObject> _sortButtonList = new Dictionary<int, GameObject>();
		private UIButton _firstButton;
		private UILabel _firstButtonName;
		private Dictionary<int, UIButton> _firstButtonList = new Dictionary<int, UIButton>();
		private UIButton _secondButton;
		private UILabel _secondButtonName;
		private Dictionary<int, UIButton> _secondButtonList = new Dictionary<int, UIButton>();
		private UIButton _thirdButton;
		private UILabel _thirdButtonName;
		private Dictionary<int, UIButton> _thirdButtonList = new Dictionary<int, UIButton>();
		private UIButton _fourthButton;
		private UILabel _fourthButtonName;
		private Dictionary<int, UIButton> _fourthButtonList = new Dictionary<int, UIButton>();
		private bool _isViewOpen = true;
		private ElementalType _firstSortType;
		private int _secondSortType;
		private CreatureGrade _thirdSortType;
		private SortRace _fourthSortType;
		/// <summary>
		/// True means ascending sort order; false makes FilterCreature reverse both filtered lists.
		/// </summary>
		private bool _sortType = true;
		StringBuilder _sb = new StringBuilder();
		public override void OnInitialize() {
			_showCreatureCount = TableInitData.GetCreatureBookMaxSlotCount(1);
			GameObject tabParent = GetPart<GameObject>(Parts.TabParent);
			_tabList = UI.GetUIChildList<UIButton>(tabParent);
			foreach(var item in _tabList) {
				UIButton button = item.Value;
				int key = item.Key;
				// NGUI resolves this delegate by method name, so the string has to match OpenPage.
				// The tab's key is passed in as the page number.
				EventDelegate eventDelegate = new EventDelegate(this, "OpenPage");
				eventDelegate.parameters[0].value = key;
				EventDelegate.Add(button.onClick, eventDelegate);
			}
			_selectTab = GetPart<GameObject>(Parts.SelectTab);
			_creatureStack = GetPart<UILabel>(Parts.LabelInvenStack);
			_bookPoint = GetPart<UILabel>(Parts.BookPoint);
			_portraitParent = GetPart<GameObject>(Parts.PortraitsParent);
			_portraitPanel = _portraitParent.GetComponent<UIPanel>();
			_scrollView = _portraitParent.GetComponent<UIScrollView>();
			_spritePanel = _portraitParent.GetComponent<SpringPanel>();
			_pageLabel = GetPart<UILabel>(Parts.PageLabel);
			_prevButton = GetPart<UIButton>(Parts.PrevButton);
			EventDelegate.Add(_prevButton.onClick, PrevPage);
			_nextButton = GetPart<UIButton>(Parts.NextButton);
			EventDelegate.Add(_nextButton.onClick, NextPage);
			_sortResetButton = GetPart<UIButton>(Parts.SortResetButton);
			EventDelegate.Add(_sortResetButton.onClick, ResetSort);

			_changeSortTypeButton = GetPart<UIButton>(Parts.ChangeSortType);
			EventDelegate.Add(_changeSortTypeButton.onClick, ChangeSortType);
			// Child [0] is the label and child [1] the arrow sprite; the sprite is flipped
			// vertically for ascending.
			_changeSortTypeLabel = UI.GetUIChildList<UILabel>(_changeSortTypeButton.gameObject)[0];
			_changeSortTypeIcon = UI.GetUIChildList<UISprite>(_changeSortTypeButton.gameObject)[1];
			if (_sortType) {
				_changeSortTypeLabel.text = Localization.Get("BookFilterUpCheck");
				_changeSortTypeIcon.flip = UIBasicSprite.Flip.Vertically;
			} else {
				_changeSortTypeLabel.text = Localization.Get("BookFilterDownCheck");
				_changeSortTypeIcon.flip = UIBasicSprite.Flip.Nothing;
			}
			_noFilterData = GetPart<GameObject>(Parts.NoFilterData);

			// ソートメニュー
			_sortButtonList = UI.GetUIChildList<GameObject>(GetPart<GameObject>(Parts.SortButtonList));

			// 属性でソート
			_firstButton = _sortButtonList[(int)SortButtonList.ElementalButton].GetComponent<UIButton>();
			EventDelegate.Add(_firstButton.onClick, OpenSortElementalMenu);
			_firstButtonName = UI.GetUIChildList<UILabel>(_firstButton.gameObject)[0];
			_firstButtonName.text = Localization.Get("BookFilterElemental");
			// The option buttons are the UIButton children of the sort button's second child
			// object. Ten slots, indexed 0 to 9, are expected.
			_firstButtonList = UI.GetUIChildList<UIButton>(UI.GetUIChildList<GameObject>(_firstButton.gameObject)[1]);
			int maxFirstList = 6;
			// Only the first six elemental options get a label and a handler; index 0 is the
			// no-filter choice handled in FirstSelect, and slots 6 to 9 are hidden.
			for (int i = 0; i < 10; i++) {
				if (i < maxFirstList){
					UI.GetUIChildList<UILabel>(_firstButtonList[i].gameObject)[0].text = Localization.Get("BookFilterElemental_" + ((ElementalType)i).ToString());
					EventDelegate firstEventDelegate = new EventDelegate(this, "FirstSelect");
					firstEventDelegate.parameters[0].value = i;
					EventDelegate.Add(_firstButtonList[i].onClick, firstEventDelegate);
				} else {
					_firstButtonList[i].gameObject.SetActive(false);
				}
			}

			// レアリティ(査定ランク) でソート
			_secondButton = _sortButtonList[(int)SortButtonList.RarityButton].GetComponent<UIButton>();
			EventDelegate.Add(_secondButton.onClick, OpenSortRarityMenu);
			_secondButtonName = UI.GetUIChildList<UILabel>(_secondButton.gameObject)[0];
			_secondButtonName.text = Localization.Get("BookFilterRarityStar");
			_secondButtonList = UI.GetUIChildList<UIButton>(UI.GetUIChildList<GameObject>(_secondButton.gameObject)[1]);
			// Rarity shows options 0 up to the table maximum inclusive, so a maximum of 5 leaves
			// six visible slots. Slot 0 is labelled as no rarity filter.
			maxFirstList = TableInitData.GetCreatureBookFilterRarityMax(1);
			for (int i = 0; i < 10; i++) {
				if (i <= maxFirstList){
					if (i == 0) {
						UI.GetUIChildList<UILabel>(_secondButtonList[i].gameObject)[0].text = Localization.Get("BookFilterRarityStar_None");
					} else {
						UI.GetUIChildList<UILabel>(_secondButtonList[i].gameObject)[0].text = Util.Localize.GetLocalizeText("BookFilterRarityStar_Rarity", i);
					}
					EventDelegate eventDelegate = new EventDelegate(this, "SecondSelect");
					eventDelegate.parameters[0].value = i;
					EventDelegate.Add(_secondButtonList[i].onClick, eventDelegate);
				} else {
					_secondButtonList[i].gameObject.SetActive(false);
				}
			}

			// 格でソート
			_thirdButton = _sortButtonList[(int)SortButtonList.GradeButton].GetComponent<UIButton>();
			EventDelegate.Add(_thirdButton.onClick, OpenSortGradeMenu);
			_thirdButtonName = UI.GetUIChildList<UILabel>(_thirdButton.gameObject)[0];
			_thirdButtonName.text = Localization.Get("BookFilterGrade");
			_thirdButtonList = UI.GetUIChildList<UIButton>(UI.GetUIChildList<GameObject>(_thirdButton.gameObject)[1]);
			// Grade uses five slots and race uses all ten. Each option index is cast to its enum
			// to build the localization key.
			maxFirstList = 5;
			for (int i = 0; i < 10; i++) {
				if (i < maxFirstList){
					_sb.Remove(0, _sb.Length);
					_sb.Append("BookFilterGrade_");
					_sb.Append(((CreatureGrade)i).ToString());
					UI.GetUIChildList<UILabel>(_thirdButtonList[i].gameObject)[0].text = Localization.Get(_sb.ToString());
					EventDelegate eventDelegate = new EventDelegate(this, "ThirdSelect");
					eventDelegate.parameters[0].value = i;
					EventDelegate.Add(_thirdButtonList[i].onClick, eventDelegate);
				} else {
					_thirdButtonList[i].gameObject.SetActive(false);
				}
			}

			// 種族でソート
			_fourthButton = _sortButtonList[(int)SortButtonList.RaceButton].GetComponent<UIButton>();
			EventDelegate.Add(_fourthButton.onClick, OpenSortRaceMenu);
			_fourthButtonName = UI.GetUIChildList<UILabel>(_fourthButton.gameObject)[0];
			_fourthButtonName.text = Localization.Get("BookFilterRace");
			_fourthButtonList = UI.GetUIChildList<UIButton>(UI.GetUIChildList<GameObject>(_fourthButton.gameObject)[1]);
			maxFirstList = 10;
			for (int i = 0; i < 10; i++) {
				if (i < maxFirstList){
					_sb.Remove(0, _sb.Length);
					_sb.Append("BookFilterRace_");
					_sb.Append(((SortRace)i).ToString());
					UI.GetUIChildList<UILabel>(_fourthButtonList[i].gameObject)[0].text = Localization.Get(_sb.ToString());
					EventDelegate eventDelegate = new EventDelegate(this, "FourthSelect");
					eventDelegate.parameters[0].value = i;
					EventDelegate.Add(_fourthButtonList[i].onClick, eventDelegate);
				} else {
					_fourthButtonList[i].gameObject.SetActive(false);
				}
			}

			_buttonSound = GetPart<UIPlaySound>(Parts.ButtonSound);

			// テーブルのクリーチャーリストを作成
			for (int i = 1; i <= TableCollectionList.GetTableCount(); i++) {
				// 同じ表示順が重複すると追加時に例外になるので注意
				_sortDicCreatureNoList.Add(TableCollectionList.GetCollectionSort(i), TableCollectionList.GetCollectionCreatureNo(i));
				// Every row index from 1 to the table count becomes a key here, which later serves
				// as the bound check for display positions.
				_indexKeyList.Add(i, TableCollectionList.GetCollectionSort(i));
				_sortIndexAndIndex.Add(TableCollectionList.GetCollectionSort(i), i);
			}
			// Copy both sorted dictionaries into lists so positions line up: entry k of each list
			// belongs to the k-th smallest sort value.
			_creatureNoList.Clear();
			foreach(var item in _sortDicCreatureNoList) {
				_creatureNoList.Add(item.Value);
			}
			_indexAndSortIndex.Clear();
			foreach(var item in _sortIndexAndIndex) {
				_indexAndSortIndex.Add(item.Value);
			}

			// 最終ページ番号の算出
			if (_creatureNoList.Count == 0) {
				_totalPage = 1;
			} else {
				// Ceiling division. With 110 per page, 230 creatures give 2 full pages plus 1 for
				// the remaining 20, so 3.
				_totalPage = (_creatureNoList.Count / _showCreatureCount) + ((0 < _creatureNoList.Count % _showCreatureCount) ? 1 : 0);
			}

			// The first portrait is created alone so the prefab's inner sprite width can be read
			// before the scale ratio is derived.
			IconPortrait portrait = ResourceLoader.CreatePrefab("UI", "Portrait", _portraitParent.transform).GetComponent<IconPortrait>();
			float currentWidth = UI.GetUIChildList<UISprite>(portrait.gameObject)[1].localSize.x;
			Vector2 viewSize = _portraitPanel.GetViewSize();
			_portraitSpace = viewSize.x / _maxHorizontal;
			float targetWidth = _portraitSpace - _portraitSpace * _gridSpacing;
			// Example with a 500 by 600 view: _portraitSpace is 100 and the target width 90, so a
			// sprite width of 80 gives a ratio of 1 + 10/80 = 1.125. The pool is (int)(600/100 +
			// 3.5) = 9 rows of 5, so 45 portraits.
			float ratio = 1f + (Mathf.Abs(currentWidth - targetWidth) / currentWidth);
			_portraitLimitCount = (int)(viewSize.y / _portraitSpace + 2 + 1.5f) * _maxHorizontal;
			// With five columns diffPosX is two spaces, so for a space of 100 the columns sit at
			// -200, -100, 0, 100 and 200, centred on the panel. The first row is at -50.
			float diffPosX = (_maxHorizontal % 2 == 0) ? _portraitSpace * 2.5f : _portraitSpace * 2f;
			float targetPosX = -diffPosX;
			_lastPosY = _portraitSpace * -0.5f;
			portrait.SetScale(ratio, ratio);
			portrait.transform.localPosition = new Vector3(targetPosX, _lastPosY, 0);
			_portraitList.Add(portrait);
			for (int i = 1; i < _portraitLimitCount; i++) {
				portrait = ResourceLoader.CreatePrefab("UI", "Portrait", _portraitParent.transform).GetComponent<IconPortrait>();
				portrait.SetScale(ratio, ratio);
				targetPosX = -diffPosX + _portraitSpace * (i % _maxHorizontal);
				// A new row starts every _maxHorizontal portraits, one space lower.
				if (i % _maxHorizontal == 0) {
					_lastPosY += -(_portraitSpace);
				}
				_tempVector.Set(targetPosX, _lastPosY, 0);
				portrait.transform.localPosition = _tempVector;
				_portraitList.Add(portrait);
			}
			// Rows are recycled whenever the panel's clip moves, not only when a drag ends.
			_portraitPanel.onClipMove = DragFinished;
			_showCount = _portraitLimitCount;
		}

		public override void OpenView() {
			base.OpenView();
			// The grid is rebuilt only once the server reply reaches ResponseGetCreatureBook.
			RequestGetBook();
		}

		public override void CloseView() {
			// new情報をクリア
			GSingleton<StorageUser>.instance.newBookCreatureList.Clear();
			base.CloseView();
		}

		// クリーチャー図鑑取得リクエスト
		private void RequestGetBook() {
			creatures.Request request = new creatures.Request();
			request.mail_id = 0;
			SendGameServer(creatures.C2S_Command.GET_CREATURE_BOOK, request, ResponseGetCreatureBook, false);
		}

		// クリーチャー図鑑取得レスポンス
		private void ResponseGetCreatureBook(creatures.Response msg) {
			_oldBookData = _bookData.Clone();
			GSingleton<StorageUser>.instance.creatureBookData.SetCreatureBookData(msg.creature_book);
			_bookData.SetCreatureBookData(msg.creature_book);
			_bookData.RefreshTrueBitCount();
			_bookPoint.text = msg.creature_book_point.ToString();
			// Setting this before FilterCreature makes that pass reopen the current page instead
			// of jumping to page 1.
			_isViewOpen = true;
			FilterCreature();
		}

		/* ==============================================================================================

		スクロール表示周りの機能

		============================================================================================== */
		private void DragFinished(UIPanel panel) {
			// The scroll bounds are shrunk by one portrait space at each end before the offset is
			// computed. A positive y offset recycles upward, but only after rows have moved to the
			// bottom (_showCount above the pool size). A negative one recycles downward while the
			// page still has items beyond _showCount.
			constraint = _portraitPanel.CalculateConstrainOffset(_scrollView.bounds.min + Vector3.up * _portraitSpace, _scrollView.bounds.max + Vector3.down * _portraitSpace);
			if (constraint.y > 0f) {
				if (_portraitLimitCount < _showCount) {
					TopFinished();
				}
			} else if (constraint.y < 0f) {
				if (_showCount < _showCreatureCount) {
					BottomFinished();
				}
			}
			// Recompute the scroll bounds so they include the rows just moved.
			_scrollView.InvalidateBounds();
		}

		/* _tempFloat...上に押されたときに移動するコライダーの位置 */
		private void TopFinished () {
			// Moves the bottom row of the pool to just above the top row and rebinds it to the
			// items before it. Trace with a 45-slot pool after one bottom recycle (_showCount 50,
			// _listCount 5): _tempFloat is pool[5]'s y plus one space and _showCount drops to 45.
			// Slots 0 to 4 then get page items 0 to 4 at that y, and the method ends with
			// _showCount 45 and _listCount 0.
			_lastPosY += _portraitSpace;
			_tempFloat = _portraitList[_listCount].transform.localPosition.y + _portraitSpace;
			// When the top row is slot 0, the bottom row is the last five slots of the ring, so
			// point past the end.
			if (0 >= _listCount) {
				_listCount = _portraitLimitCount;
			}
			_showCount -= _maxHorizontal;
			// Position in the filtered list of the current page's first item.
			_tempInt = _showCreatureCount * (_currentPage - 1);
			for (int i = _listCount - _maxHorizontal; i < _listCount; i++) {
				SetPortrait(i, _showCount - _portraitLimitCount + _tempInt);
				_tempVector.Set(_portraitList[i].transform.localPosition.x, _tempFloat, 0);
				_portraitList[i].transform.localPosition = _tempVector;
				_showCount++;
			}
			_showCount -= _maxHorizontal;
			_listCount -= _maxHorizontal;
		}

		/// <summary>
		/// Moves the top row of the pool below the bottom row and binds it to the next page items.
		/// Before that, key _showCount + offset + 1 must be a table row number, and the filtered
		/// items left on this page must exceed _showCount. With a 45-slot pool on page 1, the first
		/// call fills slots 0 to 4 with items 45 to 49 and leaves _showCount at 50 and _listCount
		/// at 5.
		/// </summary>
		private void BottomFinished() {
			// 全表示数 <= _showCount　になった場合には以降の処理を行わない
			if (!_indexKeyList.ContainsKey(_showCount + (_showCreatureCount * (_currentPage - 1)) + 1)) {
				return;
			}
			// 現在ページの表示数を超えない
			if (_creatureNoList.Count - (_showCreatureCount * (_currentPage - 1)) <= _showCount) {
				return;
			}
			_lastPosY += -(_portraitSpace);
			_tempInt = _showCreatureCount * (_currentPage - 1);
			for (int i = _listCount; i < _listCount + _maxHorizontal; i++) {
				SetPortrait(i, _showCount + _tempInt);
				_tempVector.Set(_portraitList[i].transform.localPosition.x, _lastPosY, 0);
				_portraitList[i].transform.localPosition = _tempVector;
				_showCount++;
			}
			_listCount += _maxHorizontal;
			// Wrap the ring index so that slot 0 becomes the top row again.
			if (_listCount >= _portraitLimitCount) {
				_listCount = 0;
			}
		}

		/// <summary>
		/// Public and bound by name from the tab buttons; pages out of range are ignored. It
		/// rebinds the pool from the page's first item, so page 2 at 110 per page starts at
		/// filtered item 110, and slots past the list end are hidden. While the pool is smaller
		/// than a page, listIndex equals i.
		/// </summary>
		public void OpenPage(int page) {
			if (page < 1 || page > _totalPage) {
				return;
			}
			_currentPage = page;
			_bookData.RefreshTrueBitCount();

			// The scroll state is reset before binding, since binding puts page item i in slot i.
			ResetScroll();

			int listIndex = 0;
			int add = ((_showCreatureCount) * (_currentPage - 1));
			for (int i = 0; i < _portraitLimitCount; i++) {
				listIndex = i % (_showCreatureCount);
				if (_creatureNoList.Count <= i + add) {
					_portraitList[listIndex].gameObject.SetActive(false);
				} else {
					SetPortrait(listIndex, i + add);
				}
			}
			int openCount = 0;
			// The opened count runs over the whole filtered list, not only this page.
			for (int i = 0; i < _creatureNoList.Count; i++) {
				if (GSingleton<StorageUser>.instance.creatureBookData.IsOpenedCreature(_creatureNoList[i])) {
					openCount++;
				}
			}
			_creatureStack.text = Util.Text.StringFormat(openCount.ToString(), "/", _creatureNoList.Count.ToString());
			_pageLabel.text = Util.Text.StringFormat(_currentPage.ToString(), "/", _totalPage.ToString());
			AllCloseSortMenu();
			RefreshPageButton();
			if (0 >= _creatureNoList.Count) {
				_noFilterData.SetActive(true);
			} else {
				_noFilterData.SetActive(false);
			}
		}

		/// <summary>
		/// Binds pool slot listIndex to filtered position showIndex. The slot is hidden when
		/// showIndex + 1 exceeds the table row count or showIndex is past the filtered list. The
		/// artwork comes from the creature number, while the owned, level and max-level flags use
		/// the matching table row index from _indexAndSortIndex.
		/// </summary>
		private void SetPortrait(int listIndex, int showIndex) {
			if (_indexKeyList.ContainsKey(showIndex + 1)) {
				if (_creatureNoList.Count > showIndex) {
					_portraitList[listIndex].gameObject.SetActive(true);
					int creatureNo = _creatureNoList[showIndex];
					_portraitList[listIndex].isMaxLevelIcon = true;
					_portraitList[listIndex].SetPortraitFromTableIndex(creatureNo);
					_portraitList[listIndex].EnablePortrait(_bookData.HasCreatureByNo(_indexAndSortIndex[showIndex]));
					_portraitList[listIndex].EnableLevel(_bookData.HasCreatureByNo(_indexAndSortIndex[showIndex]));
					_portraitList[listIndex].EnableMaxLevelIcon(GSingleton<StorageUser>.instance.creatureMaxLevelData.HasCreatureByNo(_indexAndSortIndex[showIndex]));
					EventDelegate eventDelegate = new EventDelegate(this, "OpenCreaturePopup");
					// This is the pool index of the portrait, which OpenCreaturePopup uses to
					// clear its new icon.
					eventDelegate.parameters[0].value = listIndex;
					_portraitList[listIndex].SetSlotCallFunc(eventDelegate);
					// Clear the badge first, since the slot may have shown another creature
					// before.
					_portraitList[listIndex].EnableNewIcon(false);
					if (GSingleton<StorageUser>.instance.newBookCreatureList.Contains(creatureNo)) {
						_portraitList[listIndex].EnableNewIcon(true);
					}
				} else {
					_portraitList[listIndex].gameObject.SetActive(false);
				}
			} else {
				_portraitList[listIndex].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// PortraitBase.current identifies the clicked portrait. Its table index is removed from
		/// the new list and used, with fixed values, to build the CreatureData shown in
		/// CreaturePopup's book layout.
		/// </summary>
		public void OpenCreaturePopup (int portraitOrder) {
			// new情報を消す
			if (GSingleton<StorageUser>.instance.newBookCreatureList.Contains(PortraitBase.current.creatureTableIndex)) {
				GSingleton<StorageUser>.instance.newBookCreatureList.Remove(PortraitBase.current.creatureTableIndex);
				_portraitList[portraitOrder].EnableNewIcon(false);
			}
			CreatureData cData = new CreatureData(-1, PortraitBase.current.creatureTableIndex, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0);
			CreaturePopup popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
			popup.OpenPopup(cData, CreaturePopupStyle.LAYOUT_CREATUREBOOK);
		}

		/// <summary>
		/// Returns the pool to its start layout: _showCount becomes the pool size, _listCount
		/// becomes 0, and the slots are placed row by row. The loop also lowers _lastPosY at i = 0,
		/// so the first row lands at -1.5 spaces.
		/// </summary>
		private void ResetScroll() {
			_showCount = _portraitLimitCount;
			_listCount = 0;
			float diffPosX = (_maxHorizontal % 2 == 0) ? _portraitSpace * 2.5f : _portraitSpace * 2f;
			float targetPosX = -diffPosX;
			_lastPosY = _portraitSpace * -0.5f;
			_portraitList[0].transform.localPosition = new Vector3(targetPosX, _lastPosY, 0);
			for (int i = 0; i < _portraitLimitCount; i++) {
				targetPosX = -diffPosX + _portraitSpace * (i % _maxHorizontal);
				if (i % _maxHorizontal == 0) {
					_lastPosY += -(_portraitSpace);
				}
				_tempVector.Set(targetPosX, _lastPosY, 0);
				_portraitList[i].transform.localPosition = _tempVector;
			}
			// Also scrolls the view back to its start.
			_scrollView.ResetPosition();
		}

		/* ==============================================================================================

		ページ送りに関する実装部分

		============================================================================================== */
		private void RefreshPageButton() {
			// With a single page, both buttons end up disabled.
			if (_currentPage == 1) {
				_prevButton.isEnabled = false;
			} else {
				_prevButton.isEnabled = true;
			}
			if (_totalPage == _currentPage) {
				_nextButton.isEnabled = false;
			} else {
				_nextButton.isEnabled = true;
			}
		}
		private void PrevPage() {
			// The sound plays before the bound check.
			_buttonSound.Play();
			if (_currentPage - 1 != 0) {
				OpenPage(_currentPage - 1);
			}
		}
		private void NextPage() {
			_buttonSound.Play();
			if (_currentPage + 1 <= _totalPage) {
				OpenPage(_currentPage + 1);
			}
		}


		/* ==============================================================================================

		並び順設定メニュー

		============================================================================================== */
		// ソートの切り替え
		private void ChangeSortType() {
			// Flips the direction, updates the label and icon, and reruns FilterCreature. That
			// pass reverses the lists for descending and shows page 1, unless it is the first pass
			// after a book reply.
			AllCloseSortMenu();
			if (_sortType) {
				_sortType = false;
				_changeSortTypeLabel.text = Localization.Get("BookFilterDownCheck");
				_changeSortTypeIcon.flip = UIBasicSprite.Flip.Nothing;
			} else {
				_sortType = true;
				_changeSortTypeLabel.text = Localization.Get("BookFilterUpCheck");
				_changeSortTypeIcon.flip = UIBasicSprite.Flip.Vertically;
			}
			FilterCreature();
		}
		// ソートのリセット
		private void ResetSort() {
			// Each select call runs a full FilterCreature, so a reset filters five times.
			// _sortType is set to false so that the final ChangeSortType flips it to ascending and
			// sets the matching label and icon.
			AllCloseSortMenu();
			// デフォルトの設定値
			FirstSelect(0);
			SecondSelect(0);
			ThirdSelect(0);
			FourthSelect(0);
			_sortType = false;
			ChangeSortType();
		}

		// フィルターメニューをすべて閉じる
		private void AllCloseSortMenu() {
			// Setting each UIToggle off collapses its dropdown; this runs before any filter or
			// page change.
			_firstButton.GetComponent<UIToggle>().value = false;
			_secondButton.GetComponent<UIToggle>().value = false;
			_thirdButton.GetComponent<UIToggle>().value = false;
			_fourthButton.GetComponent<UIToggle>().value = false;
		}

		// 同時に一つしか開かないようにする
		private void OpenSortElementalMenu() {
			// Each of the four handlers turns off the other three toggles and leaves the clicked
			// one alone.
			_secondButton.GetComponent<UIToggle>().value = false;
			_thirdButton.GetComponent<UIToggle>().value = false;
			_fourthButton.GetComponent<UIToggle>().value = false;
		}
		private void OpenSortRarityMenu() {
			_firstButton.GetComponent<UIToggle>().value = false;
			_thirdButton.GetComponent<UIToggle>().value = false;
			_fourthButton.GetComponent<UIToggle>().value = false;
		}
		private void OpenSortGradeMenu() {
			_firstButton.GetComponent<UIToggle>().value = false;
			_secondButton.GetComponent<UIToggle>().value = false;
			_fourthButton.GetComponent<UIToggle>().value = false;
		}
		private void OpenSortRaceMenu() {
			_firstButton.GetComponent<UIToggle>().value = false;
			_secondButton.GetComponent<UIToggle>().value = false;
			_thirdButton.GetComponent<UIToggle>().value = false;
		}

		// フィルター結果を表示するメソッド
		private void FirstSelect(int selectIndex) {
			// Index 0 means no elemental filter and restores the plain menu title; any other index
			// shows the chosen option as the title. The three select methods below follow the same
			// pattern.
			_firstSortType = (ElementalType)selectIndex;
			AllCloseSortMenu();
			if (0 == selectIndex) {
				_firstButtonName.text = Localization.Get("BookFilterElemental");
			} else {
				_firstButtonName.text = Localization.Get("BookFilterElemental_" + _firstSortType.ToString());
			}
			FilterCreature();
		}
		private void SecondSelect(int selectIndex) {
			// Rarity has no enum: the number itself is the filter value and is formatted into the
			// label.
			_secondSortType = selectIndex;
			AllCloseSortMenu();
			if (0 == selectIndex) {
				_secondButtonName.text = Localization.Get("BookFilterRarityStar");
			} else {
				_secondButtonName.text = Util.Localize.GetLocalizeText("BookFilterRarityStar_Rarity", selectIndex);
			}
			FilterCreature();
		}
		private void ThirdSelect(int selectIndex) {
			_thirdSortType = (CreatureGrade)selectIndex;
			AllCloseSortMenu();
			if (0 == selectIndex) {
				_thirdButtonName.text = Localization.Get("BookFilterGrade");
			} else {
				_sb.Remove(0, _sb.Length);
				_sb.Append("BookFilterGrade_");
				_sb.Append(_thirdSortType.ToString());
				_thirdButtonName.text = Localization.Get(_sb.ToString());
			}
			FilterCreature();
		}
		private void FourthSelect(int selectIndex) {
			_fourthSortType = (SortRace)selectIndex;
			AllCloseSortMenu();
			if (0 == selectIndex) {
				_fourthButtonName.text = Localization.Get("BookFilterRace");
			} else {
				_sb.Remove(0, _sb.Length);
				_sb.Append("BookFilterRace_");
				_sb.Append(_fourthSortType.ToString());
				_fourthButtonName.text = Localization.Get(_sb.ToString());
			}
			FilterCreature();
		}

		/// <summary>
		/// Rebuilds the filtered lists from the full sorted dictionaries. A row passes only if its
		/// collection flag is 1 and every non-zero filter matches its table value; 0 in a filter
		/// accepts all rows. Both loops apply the same tests over dictionaries keyed by sort value,
		/// so the two lists stay aligned position by position, which SetPortrait relies on.
		/// </summary>
		private void FilterCreature() {

			// フィルター条件に行にあうものだけ_creatureNoListの中に入れる
			_creatureNoList.Clear();
			foreach(var item in _sortDicCreatureNoList) {
				// 抽出条件OFFの場合は以降の処理を行わない
				if (1 != (TableCollectionList.GetCollectionOnFunction(_sortIndexAndIndex[item.Key]))) {
					continue;
				}
				if (0 != _firstSortType) {
					if (TableCollectionList.GetSortFilterElemental(_sortIndexAndIndex[item.Key]) != _firstSortType) {
						continue;
					}
				}
				if (0 != _secondSortType) {
					if (TableCollectionList.GetSortFilterRarity(_sortIndexAndIndex[item.Key]) != _secondSortType) {
						continue;
					}
				}
				if (0 != _thirdSortType) {
					if (TableCollectionList.GetSortFilterGrade(_sortIndexAndIndex[item.Key]) != _thirdSortType) {
						continue;
					}
				}
				if (0 != _fourthSortType) {
					if (TableCollectionList.GetSortFilterRace(_sortIndexAndIndex[item.Key]) != _fourthSortType) {
						continue;
					}
				}
				_creatureNoList.Add(item.Value);
			}
			_indexAndSortIndex.Clear();
			foreach(var item in _sortIndexAndIndex) {
				// 抽出条件OFFの場合は以降の処理を行わない
				if (1 != TableCollectionList.GetCollectionOnFunction(item.Value)) {
					continue;
				}
				if (0 != _firstSortType) {
					if (TableCollectionList.GetSortFilterElemental(item.Value) != _firstSortType) {
						continue;
					}
				}
				if (0 != _secondSortType) {
					if (TableCollectionList.GetSortFilterRarity(item.Value) != _secondSortType) {
						continue;
					}
				}
				if (0 != _thirdSortType) {
					if (TableCollectionList.GetSortFilterGrade(item.Value) != _thirdSortType) {
						continue;
					}
				}
				if (0 != _fourthSortType) {
					if (TableCollectionList.GetSortFilterRace(item.Value) != _fourthSortType) {
						continue;
					}
				}
				_indexAndSortIndex.Add(item.Value);
			}
			// Reversing both lists together keeps them aligned for descending order.
			if (!_sortType) {
				_creatureNoList.Reverse();
				_indexAndSortIndex.Reverse();
			}
			// ページ数再算出
			if (_creatureNoList.Count == 0) {
				_totalPage = 1;
			} else {
				_totalPage = (_creatureNoList.Count / _showCreatureCount) + ((0 < _creatureNoList.Count % _showCreatureCount) ? 1 : 0);
			}
			// ソート状態により表示処理
			if (_isViewOpen) {
				_isViewOpen = false;
				OpenPage(_currentPage);
			} else {
				OpenPage(1);
			}
		}
	}
}
