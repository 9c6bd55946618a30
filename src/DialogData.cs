/*
 * Reads a dialog script line by line and turns it into display text plus speaker state.
 * LoadDialogData fills the line list, then each PopDialogLine call walks forward past tag lines,
 * updating title, portrait number, speaker name, position and background flags, until it reaches a
 * line to return. Callbacks in completeCallFunc can be run by -callfunc lines, and ResetDialogData
 * runs all of them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class DialogData
	{
		private EventDelegate.Callback[]	_completeCallFunc = null;
		public EventDelegate.Callback[]	completeCallFunc	
		{
			get{return _completeCallFunc;}
			set{_completeCallFunc = value;}
		}

		public static readonly string MyNameTag = "(MyName)";
		public static readonly string CurrentGem = "(CurrentGem)";

		private readonly string BlockStartTag = "##start";
		private readonly string SubjectTag = "##title";
		private readonly string BlockEndTag = "##end";

		public static readonly string HideDialog = "-hidewindow";
		public static readonly string HideBackground = "-hidebackground";
		public static readonly string CallFuncTag = "-callfunc";
		private readonly string TalkEnd = "-talkend";
		private readonly string TalkerTag = "-talker";
		private readonly string PortraitNameTag = "-imagename";
		private readonly string TalkerPosTag = "-position";

		public  static readonly string Comment = "//";
		public  static readonly string EndOfFile = "[eof]";
		public  static readonly string EndOfTalk = "[eot]";

		private List<string> _allLineTxt = null;
		public string fileName = string.Empty;
		public int _curLineOrder = -1;

		private string _title = null;
		public string title
		{
			get{return _title;}
		}

		private int _creatureNo = -1;
		public int creatureNo
		{
			get{return _creatureNo;}
		}

		string _align = null;
		public string align
		{
			get{return _align;}
		}

		private bool _isFlip = false;
		public bool isFlip
		{
			get{return _isFlip;}
		}

		private string _talkerName = null;
		public string talkerName
		{
			get{return _talkerName;}
		}

		private string _currentContents = null;
		public string currentContents
		{
			get{return _currentContents;}
		}

		/// <summary>
		/// Set to true by -talker, -imagename and -position lines; this class clears it only
		/// through the setter.
		/// </summary>
		private bool _isChangedInfo = false;
		public bool isChangedInfo
		{
			get{return _isChangedInfo;}
			set{_isChangedInfo = value;}
		}

		bool _isHideBackground = false;
		public bool isHideBackground
		{
			get{return _isHideBackground;}
			set{_isHideBackground = value;}
		}

		/// <summary>
		/// Runs every stored callback in array order before dropping them, so ending or replacing a
		/// dialog also completes its callbacks.
		/// </summary>
		public void ResetDialogData()
		{
			_curLineOrder = -1;
			_allLineTxt = null;

			//EventDelegate callback
			if(_completeCallFunc != null)
			{
				for(int i=0; i<_completeCallFunc.Length; i++)
				{
					_completeCallFunc[i]();
				}
			}
			_completeCallFunc = null;
		}
		
		public void LoadDialogData(string path, string dialogName)
		{
			// Loading over an already loaded script resets it first, which rewinds the line index
			// and runs the pending callbacks.
			if(_allLineTxt != null)
			{
				this.ResetDialogData();
			}
			
			_allLineTxt = ReadLineTXT.LoadTxtForLines(path, dialogName);
		}

		/// <summary>
		/// Loops until a line yields a result: blank lines and state-only tag lines are consumed
		/// silently, and the first tag found in the lowercased line decides how it is handled.
		/// </summary>
		public string PopDialogLine()
		{
			while(true)
			{
				_curLineOrder ++;
				string line = _allLineTxt[_curLineOrder].Trim();
				if(string.IsNullOrEmpty(line) == false)
				{
					string lowerCasedLineTxt = _allLineTxt[_curLineOrder].ToLower();
					
					if(lowerCasedLineTxt.Contains(BlockStartTag))
					{
						_isHideBackground = false;
					}
					else if(lowerCasedLineTxt.Contains(BlockEndTag))
					{
						_isHideBackground = false;
						return EndOfFile;
					}
					else if(lowerCasedLineTxt.Contains(SubjectTag))
					{
						// The title is the text after the first colon, with its original casing,
						// so ##title:Intro gives Intro.
						string[] words = line.Split(':');
						_title = words[1];
					}
					else if(lowerCasedLineTxt.Contains(CallFuncTag))
					{
						// The index picks one callback, so -callfunc:0 runs the first one; a
						// negative index or a null array runs nothing, and reading continues.
						string[] words = lowerCasedLineTxt.Trim().Split(':');
						int index = System.Convert.ToInt32(words[1]);
						if(completeCallFunc != null && -1 < index)
							completeCallFunc[index]();
					}
					else if(lowerCasedLineTxt.Contains(TalkEnd))
					{
						_isHideBackground = false;
						return EndOfTalk;
					}
					else if(lowerCasedLineTxt.Contains(TalkerTag))
					{
						// A -talker line containing (MyName) uses the player's nickname, or ????
						// when the nickname is empty; any other name is localized.
						string[] words = line.Split(':');
						if(_allLineTxt[_curLineOrder].Contains(MyNameTag))
						{
							if(GSingleton<StorageUser>.instance.nickName == string.Empty)
							{
								_talkerName = "????";
							}
							else
							{
								_talkerName = GSingleton<StorageUser>.instance.nickName;
							}
						}
						else
						{
							_talkerName = DialogTextLocalize.GetText(words[1], CreaturesConfig._language);
						}
						_isChangedInfo = true;
					}
					else if(lowerCasedLineTxt.Contains(PortraitNameTag))
					{
						string[] words = line.Split(':');
						_creatureNo = System.Convert.ToInt32(words[1]);
						_isChangedInfo = true;
					}
					else if(lowerCasedLineTxt.Contains(TalkerPosTag))
					{
						string[] words = line.Split(':');
						_align = words[1].ToLower();
						// A plus sign flips the portrait: -position:left+ sets align to left+ and
						// isFlip to true.
						if(words[1].Contains("+"))
						{
							_isFlip = true;
						}
						else
						{
							_isFlip = false;
						}
						_isChangedInfo = true;
					}
					else if(lowerCasedLineTxt.Contains(HideDialog))
					{
						return HideDialog;
					}
					else if(lowerCasedLineTxt.Contains(HideBackground))
					{
						string[] words = line.Split(':');
						// -hidebackground:false parses the value after the colon; with no colon,
						// the background is hidden.
						if(1 < words.Length)	_isHideBackground = System.Convert.ToBoolean(words[1].ToLower());
						else					_isHideBackground = true;
					}
					else if(lowerCasedLineTxt.Contains(Comment))
					{
					}
					else
					{
						// Any other line is text; lines containing // anywhere were skipped above.
						// The rest are localized, then (MyName) becomes the nickname or ???? and
						// (CurrentGem) becomes the gem count.
						string dialogLine = DialogTextLocalize.GetText(_allLineTxt[_curLineOrder], CreaturesConfig._language).Trim();
						if(string.IsNullOrEmpty(GSingleton<StorageUser>.instance.nickName))			dialogLine = dialogLine.Replace(MyNameTag, "????");
						else																		dialogLine = dialogLine.Replace(MyNameTag, GSingleton<StorageUser>.instance.nickName);

						if(dialogLine.Contains(CurrentGem))		dialogLine = dialogLine.Replace(CurrentGem, GSingleton<StorageUser>.instance.gem.ToString());

						return dialogLine;
					}
				}
			}
		}
	}
}
