using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a message received from the webview layer. 
/// </summary>
public struct UniWebViewMessage {
	public UniWebViewMessage(string rawMessage) : this() {
		this.rawMessage = rawMessage;
		string[] messageSplit = rawMessage.Split(new string[]{"://"}, System.StringSplitOptions.None);
		if (messageSplit.Length >=2) {
			scheme = messageSplit[0];
			string path = string.Empty;
			for (int i = 1; i < messageSplit.Length; i ++) {
				path += (i > 1 ? "://" : "") + messageSplit[i];
			}
			
			string[] pathSplit = path.Split("?"[0]);
			this.path = pathSplit[0];
			args = new Dictionary<string, string>();
			if (pathSplit.Length > 1) {
				// Only text between the first and second '?' is read; pairs without '=' are
				// skipped, keys stay escaped, and a repeated key keeps its last value.
				string[] argsArray = pathSplit[1].Split("&"[0]);
				foreach (string argString in argsArray) {
					string[] single = argString.Split("="[0]);
					if (single.Length >1) {
						args[single[0]] = WWW.UnEscapeURL(single[1]);
					}
				}
			}
			
		} else {
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: "+rawMessage);
		}
	}

	/// <summary>
	/// Gets the raw message.
	/// </summary>
	/// <value>The raw message.</value>
	public string rawMessage {
		get; private set;
	}

	/// <summary>
	/// Gets the schem of this message.
	/// </summary>
	/// <value>The scheme.</value>
	public string scheme {
		get;
		private set;
	}

	/// <summary>
	/// Gets the path defined in this message.
	/// </summary>
	/// <value>The path.</value>
	public string path {
		get;
		private set;
	}

	/// <summary>
	/// Gets the arguments of the message.
	/// </summary>
	/// <value>The arguments.</value>
	public Dictionary<string, string> args {
		get;
		private set;
	}
}
