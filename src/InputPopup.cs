using System;
using System.Collections.Generic;
using UnityEngine;
using static Util;

namespace Creatures
{
	/// <summary>
	/// Text input popup with one or more inputs and an optional description label.
	/// </summary>
	public class InputPopup : PopupBase 
	{
		public enum Parts
		{
			Title = 1,
			InputGroup,
			DoneButton,
			DescLabel,
			ErrorLabel,
		}

		UILabel _title;
		UIButton _doneButton;
		UIInput[] _inputGroup;
		UILabel _descLabel;
		UILabel _errorLabel;
		Dictionary<int, GameObject> _parts = new Dictionary<int, GameObject>();

		public UIButton doneButton { get { return _doneButton; }}
		public UIInput[] inputGroup { get { return _inputGroup; }}
		
		public override void OnInitialize ()
		{
			// Fills _parts so ContainsKey can tell whether the prefab has the optional description
			// part.
			UI.GetUIChildList<GameObject> (_parts, base.gameObject);

			_title = base.GetPart<UILabel>((int)Parts.Title);
			_inputGroup = parts[(int)Parts.InputGroup].GetComponentsInChildren<UIInput>(true);
			_doneButton = base.GetPart<UIButton>((int)Parts.DoneButton);
			if(_parts.ContainsKey((int)Parts.DescLabel))
			{
				_descLabel = base.GetPart<UILabel>((int)Parts.DescLabel);
			}
		}

		/// <summary>
		/// 타이틀, 입력, 설명 문자열을 인수로 보낸다.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="inputLabel">Input label.</param>
		/// <param name="description">Description.</param>
		public void SetPopupLabel(string title, string inputLabel, string description)
		{
			_title.text = Localization.Get(title);
			// Only the first input gets the label and hint; further inputs are left as they are.
			_inputGroup[0].GetComponent<UILabel>().text = inputLabel;
			_inputGroup[0].GetComponent<UIInput>().defaultText = Localization.Get(inputLabel);
			_inputGroup[0].GetComponent<UIInput>().LoadValue();

			if (null != _descLabel)
			{
				_descLabel.text = Localization.Get(description);
			}

			// _costValue가 등록되면 Done 버튼에 기본 텍스트가 출력되지 않도록 설정
			UI.GetUIChildList<UILabel>(_doneButton.gameObject)[0].gameObject.SetActive(true);
			if (null != _costValue)
			{
				_costValue.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// cos 가격 설정
		/// </summary>
		/// <param name="value">Value.</param>
		public void SetCostValue(int value, ItemType itemType = ItemType.Gold)
		{
			if (null != _costValue)
			{
				UI.GetUIChildList<UILabel>(_doneButton.gameObject)[0].gameObject.SetActive(false);
				_costValue.gameObject.SetActive(true);
				_costValue.text = value.ToString();
				UI.GetUIChildList<UISprite>(_costValue.gameObject)[0].spriteName = Util.GameContents.GetItemTypeSpriteName(itemType, -1);
			}
		}

		public virtual void SetConfirmationFunc(EventDelegate.Callback func)
		{
			_doneButton.onClick.Clear ();
			// Delegate inequality compares target and method, so ClosePopup passed in is not added
			// twice; close always runs last.
			if (func != new EventDelegate.Callback (this.ClosePopup) && null != func) 
				EventDelegate.Add (_doneButton.onClick, func);
			
			EventDelegate.Add (_doneButton.onClick, new EventDelegate.Callback (this.ClosePopup));
		}

		/// <summary>
		/// 입력한 문자열을 다른 팝업에서 사용하고 싶으면 팝업의 하위에 인풋팝업에서 설정한
		/// 문자열을 설정해줘야 한다.
		/// </summary>
		/// <param name="inputList">Input list.</param>
		public void PublishInput(List<string> inputList)
		{
			// inputList must hold at least as many entries as there are inputs, or indexing
			// throws.
			for(int i=0; i<_inputGroup.Length; i++)
			{
				_inputGroup[i].GetComponent<UILabel>().text = inputList[i];
			}
		}

		/// <summary>
		///  각 입력별 오 에러시 어떤 에러가 발생했는지를 표시하는 함수.
		///  입력값이 한개일 경우 위랑 같은데 
		///  굳이 입력값에 인덱스 번호를 주는 이유는 입력값이 두개 이상일 경우 무엇에 대한 입력이 바뀌었는지를
		///  인덱스 번호를 통해 알 수 있기 때문이다.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="str">String.</param>
		public void PrintError(int index, string str)
		{
			_inputGroup[index].GetComponentInChildren<UILabel>().text = str;

		}

		public override void OpenPopup(bool isIndependent = false)
		{
			base.OpenPopup(isIndependent);

			if (_inputGroup.Length == 0)
			{
				return;
			}
		}

		/// <summary>
		/// Clears input values, title and Done handlers so the next opening starts empty.
		/// </summary>
		public override void ClosePopup()
		{
			if (null != _inputGroup)
			{
				for (int i = 0; i < _inputGroup.Length; i++)
				{
					_inputGroup [i].GetComponent<UIInput> ().value = string.Empty;
				}
			}

			if (null != _title)
			{
				_title.text = string.Empty;
			}

			if (null != _doneButton)
			{
				_doneButton.onClick.Clear ();
			}

			base.ClosePopup ();
		}

		/// <summary>
		/// 입력한 문자열을 가져오는 함수.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="order">Order.</param>
		public static string GetValue(int order = 0)
		{
			// Works only while the current popup is an InputPopup; otherwise the cast yields null
			// and this throws.
			return (current as InputPopup)._inputGroup[order].value;
		}

		/// <summary>
		/// 입력한 문자열을 초기화 하는 함수
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="order">Order.</param>
		/// <param name="value">Value.</param>
		public static string SetValue(int order, string value)
		{
			return (current as InputPopup)._inputGroup[order].value = value;
		}
	}
}
