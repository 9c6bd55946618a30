/*
 * Drives a confirm/cancel popup whose done button can show either its text label or a cost value
 * with an item icon, plus an optional remaining-gem label. OnInitialize finds the child widgets by
 * their numeric keys, and callers then set the title, description, cost and button handlers before
 * or after opening. ClosePopup clears the done button's handlers, so each showing needs its
 * confirmation handler set again through SetConfirmationFunc.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class LastAttackPopup : PopupBase
	{
		#region [ SYSTEM ]

		/// <summary>
		/// Integer keys that OnInitialize looks up in the child map. LeftGemCount is the only
		/// optional one.
		/// </summary>
		public enum Construction
		{
			PopupTitle = 1,
			DescTitle,
			IconDesc,
			DoneButton,
			LeftGemCount,
		}

		#endregion

		#region [ MEMBER ]

		UILocalize _popupTitle;
		UILocalize _descTitle;
		UILocalize _iconDesc;
		UIButton _doneButton;

		UILabel _leftGemCount;

		#endregion

		#region [ PROPERTY ]

		#endregion


		#region [ FUNCTION ]

		/// <summary>
		/// Every key except LeftGemCount is indexed directly, so a prefab missing one of them
		/// throws here.
		/// </summary>
		public override void OnInitialize()
		{
			Dictionary<int, GameObject> hashtable = new Dictionary<int, GameObject>();
			UI.GetUIChildList<GameObject>(hashtable, gameObject);

			_popupTitle = hashtable[(int)Construction.PopupTitle].GetComponent<UILocalize>();
			_descTitle = hashtable[(int)Construction.DescTitle].GetComponent<UILocalize>();
			_iconDesc = hashtable[(int)Construction.IconDesc].GetComponent<UILocalize>();
			_doneButton = hashtable[(int)Construction.DoneButton].GetComponent<UIButton>();
			EventDelegate.Add( _doneButton.onClick, ClosePopup );
			
			EventDelegate.Add( _cancelButton.onClick, ClosePopup );

			if( hashtable.ContainsKey((int)Construction.LeftGemCount) )
			{
				_leftGemCount = hashtable[(int)Construction.LeftGemCount].GetComponent<UILabel>();
			}
		}

		/// <summary>
		/// Enables or disables the done button directly.
		/// </summary>
		public void EnableConfirmButton(bool isEnable)
		{
			_doneButton.isEnabled = isEnable;
		}

		/// <summary>
		/// Opens in the plain-text form: the done button's first label is shown and the cost
		/// widget, if any, is hidden. SetCostValue does the reverse.
		/// </summary>
		public void OpenLastAttackPopup()
		{
			OpenPopup(false);

			Dictionary<int, UILabel> labelList = Creatures.UI.GetUIChildList<UILabel>( _doneButton.gameObject );
			labelList[0].gameObject.SetActive( true );
			if( null != _costValue )
			{
				_costValue.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Does nothing when the base class has no cost widget. Otherwise it swaps the button label
		/// for the value and sets the icon for itemType, which defaults to Gold.
		/// </summary>
		public void SetCostValue( int value, ItemType itemType = ItemType.Gold )
		{
			if( null != _costValue )
			{
				Dictionary<int, UILabel> labelList = Creatures.UI.GetUIChildList<UILabel>( _doneButton.gameObject );
				labelList[0].gameObject.SetActive( false );
				_costValue.gameObject.SetActive( true );
				_costValue.text = value.ToString();

				Dictionary<int, UISprite> spriteList = Creatures.UI.GetUIChildList<UISprite>( _costValue.gameObject );
				spriteList[0].spriteName = Util.GameContents.GetItemTypeSpriteName( itemType );
			}
		}

		/// <summary>
		/// Silently ignored when the prefab has no LeftGemCount child.
		/// </summary>
		public void SetLeftGemCount(int value)
		{
			if( _leftGemCount != null )
			{
				_leftGemCount.text = Util.Localize.GetLocalizeText( "Cont_RemainGem", value );
			}
		}

		/// <summary>
		/// A null or empty key keeps the current title.
		/// </summary>
		public void SetPopupTitleKey( string key )
		{
			if( !string.IsNullOrEmpty( key ) )
			{
				_popupTitle.value = key;
			}
		}

		public void SetIconDescTitleKey( string key, params object[] args )
		{
			Util.Text.SetLocalizeFormat( _descTitle, key, args );
		}

		/// <summary>
		/// Clearing onClick also removes the ClosePopup handler added in OnInitialize.
		/// </summary>
		public override void ClosePopup()
		{
			if( null != _doneButton )
			{
				_doneButton.onClick.Clear();
			}
			
			base.ClosePopup();
		}

		/// <summary>
		/// The handler list is rebuilt as func, then ClosePopup. Passing null or ClosePopup itself
		/// leaves only the single close handler, so closing is never registered twice.
		/// </summary>
		public virtual void SetConfirmationFunc( EventDelegate.Callback func)
		{
			_doneButton.onClick.Clear();
			if( func != ClosePopup && func != null )
			{
				EventDelegate.Add( _doneButton.onClick, func );
			}
			EventDelegate.Add( _doneButton.onClick, ClosePopup );
		}

		public virtual void SetCancelFunc( EventDelegate.Callback func)
		{
			_cancelButton.onClick.Clear();
			if( func != ClosePopup && func != null )
			{
				EventDelegate.Add( _cancelButton.onClick, func );
			}
			EventDelegate.Add( _cancelButton.onClick, ClosePopup );
		}

        /// <summary>
        /// No-op if the done button has no "txt_DoneButton" child with a UILabel.
        /// </summary>
        public void SetOkBtnName(string name)
        {
            Transform OkBtnName = _doneButton.transform.FindChild("txt_DoneButton");
            if (null != OkBtnName)
            {
                UILabel btnTextLabel = OkBtnName.GetComponent<UILabel>();
                if (null != btnTextLabel)
                {
                    btnTextLabel.text = name;
                }
            }
        }
        /// <summary>
        /// Looks up the child "txt_CancleButton" with that exact spelling; no-op if it or its label
        /// is missing.
        /// </summary>
        public void SetCancelBtnName(string name)
        {
            Transform OkBtnName = _cancelButton.transform.FindChild("txt_CancleButton");
            if (null != OkBtnName)
            {
                UILabel btnTextLabel = OkBtnName.GetComponent<UILabel>();
                if (null != btnTextLabel)
                {
                    btnTextLabel.text = name;
                }
            }
        }

        #endregion
    }
}
