/*
 * Wraps one server ChatMessage for display. Its constructor keeps the original message, stores the
 * parsed display text and dates the message backward from written_time. It also updates the static
 * ordering counters. SetModifyChat replaces the message when the chat id matches, and records that
 * id in modifiedChatDataId. The static file methods save the user's guild chat list to a per-user
 * file and load it back: WriteChatData saves it, LoadChatData fills an empty list from it, and
 * RemoveFile deletes it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

using Creatures;
using static creatures.Response;

namespace Creatures
{
	public class ChatData : DataStructBase
	{
		public static int _maxMsgCount			= 100;
		/// <summary>
		/// The word types of a parsed message, in the order their values appear in the
		/// tab-separated parsing_string; set only for parsing types above Normal.
		/// </summary>
		private List<WordParsingType> _parsingTypeOrder;
		public static long modifiedChatDataId	= -1;
		/// <summary>
		/// Tracks the highest guild chat id seen, and is restored from and saved to the chat file.
		/// </summary>
		public static long guildChatLastOrder;
		/// <summary>
		/// A counter that numbers non-guild messages locally; each one raises it by 1.
		/// </summary>
		public static long allChatLastOrder;

		public long typeChatId 					= -1;

		#region private
		private ChatMessage _originData;
		private string _parsedString;
		private DateTime _date;
		#endregion // acess by public

		#region get property
		public TimeSpan GetAddedTime()
		{
			// The elapsed time since _date, which is set from written_time, restored from the file
			// or reset to now.
			return DateTime.Now.Subtract(_date);
		}

		public string GetOriginWord(WordParsingType wordType)
		{
			// The position of wordType in _parsingTypeOrder selects the same-position field of the
			// raw parsing_string. For example, order [A, B] with "x\ty" gives "y" for B. An absent
			// type returns an empty string.
			for (int i = 0; i < _parsingTypeOrder.Count; ++i)
			{
				if (_parsingTypeOrder[i] == wordType)
				{
					string[] split		= _originData.parsing_string.Split('\t');
					return split[i];
				}
			}

			return string.Empty;
		}
		#endregion // get property

		public ChatMessage originData 			{ get { return _originData; } }
		public long chatId						{ get { return _originData.chat_id; } }
		public string contents 					{ get { return _originData.ment; } set { _originData.ment = value; } }
		public int writerId 					{ get { return _originData.writer_id; } }
		public string writerName 				{ get { return _originData.writer_name; } }
		public long writeTime 					{ get { return _originData.written_time; } }
		public MessageParsingType parsingType	{ get { return (MessageParsingType)_originData.parsing_type; } }
		public string parsingMessage 			{ get { return _parsedString; } set { _parsedString = value; } }
		public GuildMemberLevel guildMemberLevel { get { return (GuildMemberLevel)_originData.guild_member_level; } }
		public int league						{ get { return _originData.league; } }

		public int creatureId					{ get { return _originData.creature_data_id; } }
		public int leaderCreatureId				{ get { return _originData.leader_creature_data_id; } }
		public long duelId						{ get { return _originData.duel_id; } }
		public int currentLadderScore			{ get { return _originData.ladder_score; } }
		public int gainLadderScore				{ get { return _originData.reward_ladder_score; } }
		public string enemyNickName				{ get { return _originData.opponent_nickname; } }

		public int receivedCount				{ get { return _originData.received_creature_count; } }

		public int upgradingCreatureTableNo		{ get { return _originData.creature_data_id; } }
		public int upgradingCreatureLevel		{ get { return _originData.level; } }
		public bool isDeleted					{ get { return _originData.deleted; } }

		public ChatData(ChatMessage origin, bool isGuildChat = true)
		{
			SetChatData(origin, isGuildChat);
		}


		private ChatData SetChatData(ChatMessage origin, bool isGuildChat = true)
		{
			this._originData				= origin;
			this._parsedString				= this._originData.parsing_string;
			// written_time is treated as seconds elapsed, so 120 dates the message two minutes
			// before this call.
			this._date						= DateTime.Now.AddSeconds(-this._originData.written_time);
			this.typeChatId					= this._originData.chat_id;

			if (isGuildChat)
			{
				if (ChatData.guildChatLastOrder < this._originData.chat_id)
				{
					ChatData.guildChatLastOrder = this._originData.chat_id;
				}
			}
			else
			{
				// Messages outside guild chat get their chat_id overwritten with the next counter
				// value; starting from 0, the first such message becomes 1.
				++ChatData.allChatLastOrder;
				this._originData.chat_id	= ChatData.allChatLastOrder;
			}

			if (origin.parsing_type > (int)MessageParsingType.Normal)
			{
				// parssing_type 이 1번이 넘어가는 타입은 제작된것을 파싱해서 message를 가공해야 한다.
				// type : 0..parsing 안 된 type, 1..parssing 된 type - 매번 파싱하지 않도록 함
				// message parsing
				_parsingTypeOrder			= TableMessageParser.GetValueList(origin.parsing_type);
				string tempString											= string.Empty;

				// Join requests build their text from the writer's name; every other parsed type
				// uses the raw parsing string. An empty result keeps the raw string.
				if (MessageParsingType.JoinRequest == (MessageParsingType)origin.parsing_type)
				{
					tempString												= TableMessageParser.GetParsingMessage(origin.parsing_type, _originData.writer_name);
				}
				else
				{
					tempString												= TableMessageParser.GetParsingMessage(origin.parsing_type, this._parsedString);
				}

				if (false == string.IsNullOrEmpty(tempString))
				{
					this._parsedString										= tempString;
				}
			}

			return this;
		}

		public void SetModifyChat(ChatMessage modifyChat)
		{
			// A message with a different chat id is ignored with a warning, so a chat can only be
			// replaced by its own update.
			if (modifyChat.chat_id != _originData.chat_id)
			{
				Debug.LogWarning("No match chat ID");
				return;
			}

			_originData						= modifyChat;
			// Only accept and reject results are re-parsed. Other types keep the earlier parsed
			// text even though the origin message changes.
			if (_originData.parsing_type == (int)MessageParsingType.AcceptRequest ||
			    _originData.parsing_type == (int)MessageParsingType.RejectRequest)
			{
				_parsedString				= TableMessageParser.GetParsingMessage(_originData.parsing_type, _originData.parsing_string);
			}

			modifiedChatDataId				= modifyChat.chat_id;
			
			return;
		}

		public void ResetDateTime()
		{
			this._date				= DateTime.Now;
		}

		#region file I/O
		public static void RemoveFile()
		{
			// The file is per user ID, so each account on the device has its own chat cache.
			string path							= Application.persistentDataPath + "/chat_" + StorageUser.instance.userId + ".dfd";
			if (File.Exists(path))
			{
				File.Delete(path);
			}

			ChatData.guildChatLastOrder			= 0;
		}

		public static bool LoadChatData()
		{
			// Loads only into an empty guild chat list, so it never merges file entries with
			// messages already received.
			if (0 < StorageUser.instance.guildChatList.Count)
			{
				// if chatList is not empty, return false
				return false;
			}

			string path							= Application.persistentDataPath + "/chat_" + StorageUser.instance.userId + ".dfd";
			if (false == File.Exists(path))
			{
				return false;
			}

			FileStream loadFileStream			= new FileStream(path, FileMode.Open, FileAccess.Read);
			if (null == loadFileStream)
			{
				Debug.Log("LoadChatData() - FileStr_guildChatListatList");
				return false;
			}

			if (0 >= loadFileStream.Length)
			{
				loadFileStream.Close();
				return false;
			}

			SortedDictionary<long, ChatData> sortedDictionary	= StorageUser.instance.guildChatList;
			BinaryReader binaryReader			= new BinaryReader(loadFileStream);
			// File layout: an Int32 count, then a ChatMessage and a DateTime per entry in
			// BinaryFormatter form, then an Int64 last order. WriteChatData writes exactly this
			// order.
			int count							= binaryReader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				BinaryFormatter bf				= new BinaryFormatter();
				creatures.Response.ChatMessage copyMail	= (creatures.Response.ChatMessage)bf.Deserialize(binaryReader.BaseStream);
				// The constructor dates the message from written_time; the stored date read next
				// overwrites that. SortedDictionary.Add throws if the file holds a duplicate chat
				// id.
				ChatData newChat				= new ChatData(copyMail);
				sortedDictionary.Add(newChat.chatId, newChat);

				newChat._date					= (DateTime)bf.Deserialize(binaryReader.BaseStream);
			}
			long temp							= binaryReader.ReadInt64();

			binaryReader.Close();
			loadFileStream.Close();

			// Assigned last, so the saved value replaces whatever the constructors raised
			// guildChatLastOrder to during loading.
			ChatData.guildChatLastOrder			= temp;

			return true;
		}
		public static bool WriteChatData()
		{
			string path							= Application.persistentDataPath + "/chat_" + StorageUser.instance.userId + ".dfd";
			// FileMode.Create replaces any earlier file, so each save holds only the current list.
			FileStream saveFileStream			= new FileStream(path, FileMode.Create, FileAccess.Write);
			if (null == saveFileStream)
			{
				Debug.Log("WriteChatData() - FileStream is null");
				saveFileStream.Close();
				return false;
			}
			
			SortedDictionary<long, ChatData> sortedDictionary	= StorageUser.instance.guildChatList;
			BinaryWriter binaryWriter			= new BinaryWriter(saveFileStream);
			binaryWriter.Write(sortedDictionary.Count);
			// Entries are written in ascending chat id order, since the list is a
			// SortedDictionary.
			foreach (ChatData chatData in sortedDictionary.Values)
			{
				BinaryFormatter bf				= new BinaryFormatter();
				creatures.Response.ChatMessage copyMail	= chatData.originData;
				bf.Serialize(binaryWriter.BaseStream, copyMail);

				bf.Serialize(binaryWriter.BaseStream, chatData._date);
			}
			binaryWriter.Write(ChatData.guildChatLastOrder);
			
			binaryWriter.Close();
			saveFileStream.Close();
			return true;
		}
		#endregion // file I/O
	}
}
