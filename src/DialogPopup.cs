using UnityEngine;
using Creatures;

/// <summary>
/// The scripted dialogue box (UI/Popup/DialogPopup): the talker's name, the line, and a button
/// that goes to the next line. The script is a DialogData text under DialogData/; when it ends,
/// the box closes and the callbacks given with the script run.
/// </summary>
public class DialogPopup : MonoSingleton<DialogPopup>
{
	enum Parts
	{
		Talker = 1,
		Text,
		NextButton,
	}

	const string DialogPath = "DialogData";

	DialogData _dialogData = new DialogData();
	GameObject _box;
	UILabel _talker;
	UILabel _text;
	bool _isOpen;
	bool _isPause;
	float _timeScaleBeforePause = 1f;

	public bool isOpen { get { return _isOpen; } }

	void Awake()
	{
		_box = ResourceLoader.CreatePrefab("UI/Popup/", "DialogPopup.prefab", transform);
		System.Collections.Generic.Dictionary<int, GameObject> parts = UI.GetUIChildList<GameObject>(_box);
		_talker = parts[(int)Parts.Talker].GetComponent<UILabel>();
		_text = parts[(int)Parts.Text].GetComponent<UILabel>();
		EventDelegate.Add(parts[(int)Parts.NextButton].GetComponent<UIButton>().onClick, ShowNextLine);
		_box.SetActive(false);
	}

	public void LoadDialog(string dialogName, params EventDelegate.Callback[] completeFuncs)
	{
		_dialogData.LoadDialogData(DialogPath, dialogName);
		_dialogData.completeCallFunc = completeFuncs.Length > 0 ? completeFuncs : null;
	}

	/// <summary>
	/// Shows the first line; with isPause the battle stands still until the dialogue ends.
	/// </summary>
	public void OpenDialogBox(bool isPause = true)
	{
		_isOpen = true;
		_isPause = isPause;
		if (isPause)
		{
			_timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;
		}
		_box.SetActive(true);
		ShowNextLine();
	}

	void ShowNextLine()
	{
		string line = _dialogData.PopDialogLine();
		if (line == DialogData.EndOfFile || line == DialogData.EndOfTalk || line == DialogData.HideDialog)
		{
			CloseDialogBox();
			return;
		}

		_talker.text = _dialogData.talkerName;
		_text.text = line;
	}

	void CloseDialogBox()
	{
		_box.SetActive(false);
		_isOpen = false;
		if (_isPause)
		{
			Time.timeScale = _timeScaleBeforePause;
		}
		_dialogData.ResetDialogData();
	}
}
