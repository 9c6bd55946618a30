using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// The client's message to the login, game and chat servers: one class for every command, each
	/// command setting only the fields it needs.
	/// </summary>
	[Serializable]
	public class Request
	{
		public const int achieve_funcFieldID = 1;
		public const int achieve_package_indexFieldID = 2;
		public const int buy_item_infoFieldID = 3;
		public const int challenge_arena_infoFieldID = 4;
		public const int challenge_tower_infoFieldID = 5;
		public const int changed_guild_settingFieldID = 6;
		public const int changed_levelFieldID = 7;
		public const int chat_idFieldID = 8;
		public const int chat_mentFieldID = 9;
		public const int chat_typeFieldID = 10;
		public const int commandFieldID = 11;
		public const int coupon_codeFieldID = 12;
		public const int creature_idFieldID = 13;
		public const int creature_listFieldID = 14;
		public const int creature_lockFieldID = 15;
		public const int damageFieldID = 16;
		public const int duel_idFieldID = 17;
		public const int dungeon_infoFieldID = 18;
		public const int event_dungeon_typeFieldID = 19;
		public const int event_seqFieldID = 20;
		public const int facebook_idFieldID = 21;
		public const int facebook_idsFieldID = 22;
		public const int feed_idFieldID = 23;
		public const int formationFieldID = 24;
		public const int friendly_matchFieldID = 25;
		public const int get_challenge_tower_friend_infoFieldID = 26;
		public const int guest_infoFieldID = 27;
		public const int guest_serialFieldID = 28;
		public const int item_idFieldID = 29;
		public const int item_listFieldID = 30;
		public const int item_lockFieldID = 31;
		public const int log_remain_typeFieldID = 32;
		public const int macro_chat_noFieldID = 33;
		public const int mail_idFieldID = 34;
		public const int package_typeFieldID = 35;
		public const int purchase_event_reward_noFieldID = 36;
		public const int quest_funcFieldID = 37;
		public const int raid_history_indexFieldID = 38;
		public const int raid_idFieldID = 39;
		public const int read_dataFieldID = 40;
		public const int receive_event_reward_countFieldID = 41;
		public const int receive_mail_allFieldID = 42;
		public const int receive_reward_indexFieldID = 43;
		public const int recommend_friend_request_countFieldID = 44;
		public const int rejectFieldID = 45;
		public const int replay_infoFieldID = 46;
		public const int search_friend_nicknameFieldID = 47;
		public const int serialFieldID = 48;
		public const int simple_snapshotFieldID = 49;
		public const int sns_idFieldID = 50;
		public const int sns_typeFieldID = 51;
		public const int special_feed_idFieldID = 52;
		public const int star_funcFieldID = 53;
		public const int support_creature_infoFieldID = 54;
		public const int sweep_dungeon_infoFieldID = 55;
		public const int sync_checkFieldID = 56;
		public const int top_rankingFieldID = 57;
		public const int tutorial_matchFieldID = 58;
		public const int user_buff_listFieldID = 59;
		public const int user_idFieldID = 60;
		public const int vip_grade_noFieldID = 61;
		public const int write_dataFieldID = 62;
		public const int guild_nameFieldID = 63;
		public const int mix_recipe_noFieldID = 64;
		public const int tutorial_noFieldID = 65;
		public const int ability_indexFieldID = 66;

		public static Request Deserialize(Stream stream)
		{
			Request instance = new Request();
			Deserialize(stream, instance);
			return instance;
		}

		public static Request Deserialize(byte[] buffer)
		{
			using (var ms = new MemoryStream(buffer))
				return Deserialize(ms);
		}

		/// <summary>
		/// Reads the message from the next length bytes of the stream.
		/// </summary>
		public static Request DeserializeLength(Stream stream, int length)
		{
			byte[] buffer = new byte[length];
			stream.ReadExactly(buffer, 0, length);
			return Deserialize(buffer);
		}

		/// <summary>
		/// Reads a varint length, then the message from that many bytes.
		/// </summary>
		public static Request DeserializeLengthDelimited(Stream stream)
		{
			using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
				return Deserialize(ms, new Request());
		}

		/// <summary>
		/// Fills the given instance until the end of the stream; repeated fields are appended to.
		/// </summary>
		public static Request Deserialize(Stream stream, Request instance)
		{
			if (instance.creature_list == null)
				instance.creature_list = new List<int>();
			if (instance.facebook_ids == null)
				instance.facebook_ids = new List<ulong>();
			if (instance.formation == null)
				instance.formation = new List<int>();
			if (instance.item_list == null)
				instance.item_list = new List<int>();
			if (instance.read_data == null)
				instance.read_data = new List<ReadData>();
			if (instance.user_buff_list == null)
				instance.user_buff_list = new List<int>();
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					break;
				switch (keyByte)
				{
					case 8:
						instance.achieve_func = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 16:
						instance.achieve_package_index = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 26:
						instance.buy_item_info = BuyItemInfo.DeserializeLengthDelimited(stream);
						continue;

					case 34:
						instance.challenge_arena_info = ChallengeArena.DeserializeLengthDelimited(stream);
						continue;

					case 42:
						instance.challenge_tower_info = ChallengeTower.DeserializeLengthDelimited(stream);
						continue;

					case 50:
						instance.changed_guild_setting = ChangedGuildSetting.DeserializeLengthDelimited(stream);
						continue;

					case 56:
						instance.changed_level = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 64:
						instance.chat_id = (long)ProtocolParser.ReadUInt64(stream);
						continue;

					case 74:
						instance.chat_ment = ProtocolParser.ReadString(stream);
						continue;

					case 80:
						instance.chat_type = (ChatType)ProtocolParser.ReadUInt64(stream);
						continue;

					case 90:
						instance.command = Command.DeserializeLengthDelimited(stream);
						continue;

					case 98:
						instance.coupon_code = ProtocolParser.ReadString(stream);
						continue;

					case 104:
						instance.creature_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 112:
						instance.creature_list.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;

					case 120:
						instance.creature_lock = ProtocolParser.ReadBool(stream);
						continue;
				}

				// Keys of fields above 15 take two bytes and are matched on the field number; other
				// fields are skipped.
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				switch (key.Field)
				{
					case 0:
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

					case 16:
						instance.damage = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 17:
						instance.duel_id = (long)ProtocolParser.ReadUInt64(stream);
						continue;

					case 18:
						instance.dungeon_info = Dungeon.DeserializeLengthDelimited(stream);
						continue;

					case 19:
						instance.event_dungeon_type = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 20:
						instance.event_seq = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 21:
						instance.facebook_id = ProtocolParser.ReadUInt64(stream);
						continue;

					case 22:
						instance.facebook_ids.Add(ProtocolParser.ReadUInt64(stream));
						continue;

					case 23:
						instance.feed_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 24:
						instance.formation.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;

					case 25:
						instance.friendly_match = ProtocolParser.ReadBool(stream);
						continue;

					case 26:
						instance.get_challenge_tower_friend_info = GetChallengeTowerFriendInfo.DeserializeLengthDelimited(stream);
						continue;

					case 27:
						instance.guest_info = Guest.DeserializeLengthDelimited(stream);
						continue;

					case 28:
						instance.guest_serial = ProtocolParser.ReadString(stream);
						continue;

					case 29:
						instance.item_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 30:
						instance.item_list.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;

					case 31:
						instance.item_lock = ProtocolParser.ReadBool(stream);
						continue;

					case 32:
						instance.log_remain_type = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 33:
						instance.macro_chat_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 34:
						instance.mail_id = (long)ProtocolParser.ReadUInt64(stream);
						continue;

					case 35:
						instance.package_type = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 36:
						instance.purchase_event_reward_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 37:
						instance.quest_func = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 38:
						instance.raid_history_index = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 39:
						instance.raid_id = (long)ProtocolParser.ReadUInt64(stream);
						continue;

					case 40:
						instance.read_data.Add(ReadData.DeserializeLengthDelimited(stream));
						continue;

					case 41:
						instance.receive_event_reward_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 42:
						instance.receive_mail_all = ProtocolParser.ReadBool(stream);
						continue;

					case 43:
						instance.receive_reward_index = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 44:
						instance.recommend_friend_request_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 45:
						instance.reject = ProtocolParser.ReadBool(stream);
						continue;

					case 46:
						instance.replay_info = ReplayInfo.DeserializeLengthDelimited(stream);
						continue;

					case 47:
						instance.search_friend_nickname = ProtocolParser.ReadString(stream);
						continue;

					case 48:
						instance.serial = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 49:
						instance.simple_snapshot = SimpleSnapshot.DeserializeLengthDelimited(stream);
						continue;

					case 50:
						instance.sns_id = ProtocolParser.ReadString(stream);
						continue;

					case 51:
						instance.sns_type = (SnsType)ProtocolParser.ReadUInt64(stream);
						continue;

					case 52:
						instance.special_feed_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 53:
						instance.star_func = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 54:
						instance.support_creature_info = SupportCreatureInfo.DeserializeLengthDelimited(stream);
						continue;

					case 55:
						instance.sweep_dungeon_info = SweepDungeon.DeserializeLengthDelimited(stream);
						continue;

					case 56:
						instance.sync_check = SyncCheck.DeserializeLengthDelimited(stream);
						continue;

					case 57:
						instance.top_ranking = ProtocolParser.ReadBool(stream);
						continue;

					case 58:
						instance.tutorial_match = ProtocolParser.ReadBool(stream);
						continue;

					case 59:
						instance.user_buff_list.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;

					case 60:
						instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 61:
						instance.vip_grade_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 62:
						instance.write_data = WriteData.DeserializeLengthDelimited(stream);
						continue;

					case 63:
						instance.guild_name = ProtocolParser.ReadString(stream);
						continue;

					case 64:
						instance.mix_recipe_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 65:
						instance.tutorial_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 66:
						instance.ability_index = (int)ProtocolParser.ReadUInt64(stream);
						continue;
				}
				ProtocolParser.SkipKey(stream, key);
			}
			return instance;
		}

		/// <summary>
		/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
		/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
		/// </summary>
		public static void Serialize(Stream stream, Request instance)
		{
			// Each nested message is written to this scratch stream first, for its length.
			using (MemoryStream versionStream = new MemoryStream())
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.achieve_func);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.achieve_package_index);
				if (instance.buy_item_info != null)
				{
					stream.WriteByte(26);
					versionStream.SetLength(0);
					BuyItemInfo.Serialize(versionStream, instance.buy_item_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.challenge_arena_info != null)
				{
					stream.WriteByte(34);
					versionStream.SetLength(0);
					ChallengeArena.Serialize(versionStream, instance.challenge_arena_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.challenge_tower_info != null)
				{
					stream.WriteByte(42);
					versionStream.SetLength(0);
					ChallengeTower.Serialize(versionStream, instance.challenge_tower_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.changed_guild_setting != null)
				{
					stream.WriteByte(50);
					versionStream.SetLength(0);
					ChangedGuildSetting.Serialize(versionStream, instance.changed_guild_setting);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.changed_level);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.chat_id);
				if (instance.chat_ment != null)
				{
					stream.WriteByte(74);
					ProtocolParser.WriteString(stream, instance.chat_ment);
				}
				stream.WriteByte(80);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.chat_type);
				if (instance.command != null)
				{
					stream.WriteByte(90);
					versionStream.SetLength(0);
					Command.Serialize(versionStream, instance.command);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.coupon_code != null)
				{
					stream.WriteByte(98);
					ProtocolParser.WriteString(stream, instance.coupon_code);
				}
				stream.WriteByte(104);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_id);
				if (instance.creature_list != null)
				{
					foreach (int instanceItem in instance.creature_list)
					{
						stream.WriteByte(112);
						ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
					}
				}
				stream.WriteByte(120);
				ProtocolParser.WriteBool(stream, instance.creature_lock);
				stream.WriteByte(128); stream.WriteByte(1);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.damage);
				stream.WriteByte(136); stream.WriteByte(1);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.duel_id);
				if (instance.dungeon_info != null)
				{
					stream.WriteByte(146); stream.WriteByte(1);
					versionStream.SetLength(0);
					Dungeon.Serialize(versionStream, instance.dungeon_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				stream.WriteByte(152); stream.WriteByte(1);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.event_dungeon_type);
				stream.WriteByte(160); stream.WriteByte(1);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.event_seq);
				stream.WriteByte(168); stream.WriteByte(1);
				ProtocolParser.WriteUInt64(stream, instance.facebook_id);
				if (instance.facebook_ids != null)
				{
					foreach (ulong instanceItem in instance.facebook_ids)
					{
						stream.WriteByte(176); stream.WriteByte(1);
						ProtocolParser.WriteUInt64(stream, instanceItem);
					}
				}
				stream.WriteByte(184); stream.WriteByte(1);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.feed_id);
				if (instance.formation != null)
				{
					foreach (int instanceItem in instance.formation)
					{
						stream.WriteByte(192); stream.WriteByte(1);
						ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
					}
				}
				stream.WriteByte(200); stream.WriteByte(1);
				ProtocolParser.WriteBool(stream, instance.friendly_match);
				if (instance.get_challenge_tower_friend_info != null)
				{
					stream.WriteByte(210); stream.WriteByte(1);
					versionStream.SetLength(0);
					GetChallengeTowerFriendInfo.Serialize(versionStream, instance.get_challenge_tower_friend_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.guest_info != null)
				{
					stream.WriteByte(218); stream.WriteByte(1);
					versionStream.SetLength(0);
					Guest.Serialize(versionStream, instance.guest_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.guest_serial != null)
				{
					stream.WriteByte(226); stream.WriteByte(1);
					ProtocolParser.WriteString(stream, instance.guest_serial);
				}
				stream.WriteByte(232); stream.WriteByte(1);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.item_id);
				if (instance.item_list != null)
				{
					foreach (int instanceItem in instance.item_list)
					{
						stream.WriteByte(240); stream.WriteByte(1);
						ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
					}
				}
				stream.WriteByte(248); stream.WriteByte(1);
				ProtocolParser.WriteBool(stream, instance.item_lock);
				stream.WriteByte(128); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.log_remain_type);
				stream.WriteByte(136); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.macro_chat_no);
				stream.WriteByte(144); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.mail_id);
				stream.WriteByte(152); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.package_type);
				stream.WriteByte(160); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.purchase_event_reward_no);
				stream.WriteByte(168); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.quest_func);
				stream.WriteByte(176); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_history_index);
				stream.WriteByte(184); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_id);
				if (instance.read_data != null)
				{
					foreach (ReadData instanceItem in instance.read_data)
					{
						stream.WriteByte(194); stream.WriteByte(2);
						versionStream.SetLength(0);
						ReadData.Serialize(versionStream, instanceItem);
						ProtocolParser.WriteBytes(stream, versionStream.ToArray());
					}
				}
				stream.WriteByte(200); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.receive_event_reward_count);
				stream.WriteByte(208); stream.WriteByte(2);
				ProtocolParser.WriteBool(stream, instance.receive_mail_all);
				stream.WriteByte(216); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.receive_reward_index);
				stream.WriteByte(224); stream.WriteByte(2);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.recommend_friend_request_count);
				stream.WriteByte(232); stream.WriteByte(2);
				ProtocolParser.WriteBool(stream, instance.reject);
				if (instance.replay_info != null)
				{
					stream.WriteByte(242); stream.WriteByte(2);
					versionStream.SetLength(0);
					ReplayInfo.Serialize(versionStream, instance.replay_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.search_friend_nickname != null)
				{
					stream.WriteByte(250); stream.WriteByte(2);
					ProtocolParser.WriteString(stream, instance.search_friend_nickname);
				}
				stream.WriteByte(128); stream.WriteByte(3);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.serial);
				if (instance.simple_snapshot != null)
				{
					stream.WriteByte(138); stream.WriteByte(3);
					versionStream.SetLength(0);
					SimpleSnapshot.Serialize(versionStream, instance.simple_snapshot);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.sns_id != null)
				{
					stream.WriteByte(146); stream.WriteByte(3);
					ProtocolParser.WriteString(stream, instance.sns_id);
				}
				stream.WriteByte(152); stream.WriteByte(3);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.sns_type);
				stream.WriteByte(160); stream.WriteByte(3);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.special_feed_id);
				stream.WriteByte(168); stream.WriteByte(3);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.star_func);
				if (instance.support_creature_info != null)
				{
					stream.WriteByte(178); stream.WriteByte(3);
					versionStream.SetLength(0);
					SupportCreatureInfo.Serialize(versionStream, instance.support_creature_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.sweep_dungeon_info != null)
				{
					stream.WriteByte(186); stream.WriteByte(3);
					versionStream.SetLength(0);
					SweepDungeon.Serialize(versionStream, instance.sweep_dungeon_info);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.sync_check != null)
				{
					stream.WriteByte(194); stream.WriteByte(3);
					versionStream.SetLength(0);
					SyncCheck.Serialize(versionStream, instance.sync_check);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				stream.WriteByte(200); stream.WriteByte(3);
				ProtocolParser.WriteBool(stream, instance.top_ranking);
				stream.WriteByte(208); stream.WriteByte(3);
				ProtocolParser.WriteBool(stream, instance.tutorial_match);
				if (instance.user_buff_list != null)
				{
					foreach (int instanceItem in instance.user_buff_list)
					{
						stream.WriteByte(216); stream.WriteByte(3);
						ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
					}
				}
				stream.WriteByte(224); stream.WriteByte(3);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				stream.WriteByte(232); stream.WriteByte(3);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.vip_grade_no);
				if (instance.write_data != null)
				{
					stream.WriteByte(242); stream.WriteByte(3);
					versionStream.SetLength(0);
					WriteData.Serialize(versionStream, instance.write_data);
					ProtocolParser.WriteBytes(stream, versionStream.ToArray());
				}
				if (instance.guild_name != null)
				{
					stream.WriteByte(250); stream.WriteByte(3);
					ProtocolParser.WriteString(stream, instance.guild_name);
				}
				stream.WriteByte(128); stream.WriteByte(4);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.mix_recipe_no);
				stream.WriteByte(136); stream.WriteByte(4);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.tutorial_no);
				stream.WriteByte(144); stream.WriteByte(4);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ability_index);
			}
		}

		public static byte[] SerializeToBytes(Request instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}

		public int achieve_func { get; set; }
		public int achieve_package_index { get; set; }
		public BuyItemInfo buy_item_info { get; set; }
		public ChallengeArena challenge_arena_info { get; set; }
		public ChallengeTower challenge_tower_info { get; set; }
		public ChangedGuildSetting changed_guild_setting { get; set; }
		public int changed_level { get; set; }
		public long chat_id { get; set; }
		public string chat_ment { get; set; }
		public ChatType chat_type { get; set; }
		public Command command { get; set; }
		public string coupon_code { get; set; }
		public int creature_id { get; set; }
		public List<int> creature_list { get; set; }
		public bool creature_lock { get; set; }
		public int damage { get; set; }
		public long duel_id { get; set; }
		public Dungeon dungeon_info { get; set; }
		public int event_dungeon_type { get; set; }
		public int event_seq { get; set; }
		public ulong facebook_id { get; set; }
		public List<ulong> facebook_ids { get; set; }
		public int feed_id { get; set; }
		public List<int> formation { get; set; }
		public bool friendly_match { get; set; }
		public GetChallengeTowerFriendInfo get_challenge_tower_friend_info { get; set; }
		public Guest guest_info { get; set; }
		public string guest_serial { get; set; }
		public int item_id { get; set; }
		public List<int> item_list { get; set; }
		public bool item_lock { get; set; }
		public int log_remain_type { get; set; }
		public int macro_chat_no { get; set; }
		public long mail_id { get; set; }
		public int package_type { get; set; }
		public int purchase_event_reward_no { get; set; }
		public int quest_func { get; set; }
		public int raid_history_index { get; set; }
		public long raid_id { get; set; }
		public List<ReadData> read_data { get; set; }
		public int receive_event_reward_count { get; set; }
		public bool receive_mail_all { get; set; }
		public int receive_reward_index { get; set; }
		public int recommend_friend_request_count { get; set; }
		public bool reject { get; set; }
		public ReplayInfo replay_info { get; set; }
		public string search_friend_nickname { get; set; }
		public int serial { get; set; }
		public SimpleSnapshot simple_snapshot { get; set; }
		public string sns_id { get; set; }
		public SnsType sns_type { get; set; }
		public int special_feed_id { get; set; }
		public int star_func { get; set; }
		public SupportCreatureInfo support_creature_info { get; set; }
		public SweepDungeon sweep_dungeon_info { get; set; }
		public SyncCheck sync_check { get; set; }
		public bool top_ranking { get; set; }
		public bool tutorial_match { get; set; }
		public List<int> user_buff_list { get; set; }
		public int user_id { get; set; }
		public int vip_grade_no { get; set; }
		public WriteData write_data { get; set; }
		public string guild_name { get; set; }
		public int mix_recipe_no { get; set; }
		public int tutorial_no { get; set; }
		public int ability_index { get; set; }

		/// <summary>
		/// The account platform. GUEST is the 0 default; AccountData saves the value as an int.
		/// </summary>
		public enum SnsType
		{
			GUEST,
			FACEBOOK,
			GOOGLE,
			IOS,
			PG,
			ZING,
			ZALO,
			UNKNOWN
		}

		/// <summary>
		/// Where a chat line goes: the channel of all players or the guild.
		/// </summary>
		public enum ChatType
		{
			CHANNEL_CHAT,
			GUILD_CHAT
		}

		/// <summary>
		/// A purchase: the shop row bought, the popup it was bought from and the store that bills it.
		/// </summary>
		[Serializable]
		public class BuyItemInfo
		{
			public const int popup_seqFieldID = 1;
			public const int shop_data_idFieldID = 2;
			public const int store_codeFieldID = 3;
			public const int user_idFieldID = 4;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static BuyItemInfo DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new BuyItemInfo());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static BuyItemInfo Deserialize(Stream stream, BuyItemInfo instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.popup_seq = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.shop_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.store_code = (StoreCode)ProtocolParser.ReadUInt64(stream);
							continue;

						case 32:
							instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, BuyItemInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.popup_seq);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.shop_data_id);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.store_code);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
			}

			public int popup_seq { get; set; }
			public int shop_data_id { get; set; }
			public StoreCode store_code { get; set; }
			public int user_id { get; set; }
		}

		/// <summary>
		/// The result of a challenge arena run.
		/// </summary>
		[Serializable]
		public class ChallengeArena
		{
			public const int kill_countFieldID = 1;
			public const int rank_pointFieldID = 2;
			public const int wave_countFieldID = 3;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static ChallengeArena DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new ChallengeArena());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static ChallengeArena Deserialize(Stream stream, ChallengeArena instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.kill_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.rank_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.wave_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, ChallengeArena instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.kill_count);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank_point);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.wave_count);
			}

			public int kill_count { get; set; }
			public int rank_point { get; set; }
			public int wave_count { get; set; }
		}

		/// <summary>
		/// The challenge tower floor entered.
		/// </summary>
		[Serializable]
		public class ChallengeTower
		{
			public const int dungeon_idFieldID = 1;
			public const int dungeon_typeFieldID = 2;
			public const int region_idFieldID = 3;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static ChallengeTower DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new ChallengeTower());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static ChallengeTower Deserialize(Stream stream, ChallengeTower instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.dungeon_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.dungeon_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.region_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, ChallengeTower instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_type);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.region_id);
			}

			public int dungeon_id { get; set; }
			public int dungeon_type { get; set; }
			public int region_id { get; set; }
		}

		/// <summary>
		/// The guild settings the master saves.
		/// </summary>
		[Serializable]
		public class ChangedGuildSetting
		{
			public const int auto_joiningFieldID = 1;
			public const int guild_markFieldID = 2;
			public const int ladder_score_conditionFieldID = 3;
			public const int rank_conditionFieldID = 4;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static ChangedGuildSetting DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new ChangedGuildSetting());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static ChangedGuildSetting Deserialize(Stream stream, ChangedGuildSetting instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.auto_joining = ProtocolParser.ReadBool(stream);
							continue;

						case 16:
							instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.ladder_score_condition = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 32:
							instance.rank_condition = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, ChangedGuildSetting instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteBool(stream, instance.auto_joining);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_mark);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_score_condition);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank_condition);
			}

			public bool auto_joining { get; set; }
			public int guild_mark { get; set; }
			public int ladder_score_condition { get; set; }
			public int rank_condition { get; set; }
		}

		/// <summary>
		/// The dungeon entered or cleared.
		/// </summary>
		[Serializable]
		public class Dungeon
		{
			public const int dead_creature_countFieldID = 1;
			public const int dungeon_idFieldID = 2;
			public const int dungeon_typeFieldID = 3;
			public const int friend_user_idFieldID = 4;
			public const int region_idFieldID = 5;
			public const int world_idFieldID = 6;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static Dungeon DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new Dungeon());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static Dungeon Deserialize(Stream stream, Dungeon instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.dead_creature_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.dungeon_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.dungeon_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 32:
							instance.friend_user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 40:
							instance.region_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 48:
							instance.world_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, Dungeon instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dead_creature_count);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_id);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_type);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.friend_user_id);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.region_id);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.world_id);
			}

			public int dead_creature_count { get; set; }
			public int dungeon_id { get; set; }
			public int dungeon_type { get; set; }
			public int friend_user_id { get; set; }
			public int region_id { get; set; }
			public int world_id { get; set; }
		}

		/// <summary>
		/// The challenge tower floor whose friends' records are asked for.
		/// </summary>
		[Serializable]
		public class GetChallengeTowerFriendInfo
		{
			public const int dungeon_idFieldID = 1;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static GetChallengeTowerFriendInfo DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new GetChallengeTowerFriendInfo());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static GetChallengeTowerFriendInfo Deserialize(Stream stream, GetChallengeTowerFriendInfo instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.dungeon_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, GetChallengeTowerFriendInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_id);
			}

			public int dungeon_id { get; set; }
		}

		/// <summary>
		/// The guest account to move onto this device.
		/// </summary>
		[Serializable]
		public class Guest
		{
			public const int base_user_idFieldID = 1;
			public const int sns_idFieldID = 2;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static Guest DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new Guest());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static Guest Deserialize(Stream stream, Guest instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.base_user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 18:
							instance.sns_id = ProtocolParser.ReadString(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, Guest instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.base_user_id);
				if (instance.sns_id != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.sns_id);
				}
			}

			public int base_user_id { get; set; }
			public string sns_id { get; set; }
		}

		/// <summary>
		/// One creature's stats as the client computed them, for the server to check.
		/// </summary>
		[Serializable]
		public class ReadData
		{
			public const int attackFieldID = 1;
			public const int creature_idFieldID = 2;
			public const int criticalFieldID = 3;
			public const int defenceFieldID = 4;
			public const int hpFieldID = 5;
			public const int levelFieldID = 6;
			public const int plus_levelFieldID = 7;
			public const int transcendence_levelFieldID = 8;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static ReadData DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new ReadData());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static ReadData Deserialize(Stream stream, ReadData instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.attack = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.creature_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.critical = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 32:
							instance.defence = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 40:
							instance.hp = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 48:
							instance.level = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 56:
							instance.plus_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 64:
							instance.transcendence_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, ReadData instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.attack);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_id);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.critical);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.defence);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.hp);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.level);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.plus_level);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.transcendence_level);
			}

			public int attack { get; set; }
			public int creature_id { get; set; }
			public int critical { get; set; }
			public int defence { get; set; }
			public int hp { get; set; }
			public int level { get; set; }
			public int plus_level { get; set; }
			public int transcendence_level { get; set; }
		}

		/// <summary>
		/// A PvP replay shared to chat.
		/// </summary>
		[Serializable]
		public class ReplayInfo
		{
			public const int duel_idFieldID = 1;
			public const int mentFieldID = 2;
			public const int nicknameFieldID = 3;
			public const int reward_ladder_scoreFieldID = 4;
			public const int snapshotFieldID = 5;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static ReplayInfo DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new ReplayInfo());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static ReplayInfo Deserialize(Stream stream, ReplayInfo instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.duel_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;

						case 18:
							instance.ment = ProtocolParser.ReadString(stream);
							continue;

						case 26:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;

						case 32:
							instance.reward_ladder_score = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 42:
							instance.snapshot = ProtocolParser.ReadBytes(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, ReplayInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.duel_id);
				if (instance.ment != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.ment);
				}
				if (instance.nickname != null)
				{
					stream.WriteByte(26);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_ladder_score);
				if (instance.snapshot != null)
				{
					stream.WriteByte(42);
					ProtocolParser.WriteBytes(stream, instance.snapshot);
				}
			}

			public long duel_id { get; set; }
			public string ment { get; set; }
			public string nickname { get; set; }
			public int reward_ladder_score { get; set; }
			public byte[] snapshot { get; set; }
		}

		/// <summary>
		/// The PvP battle state at a sync point.
		/// </summary>
		[Serializable]
		public class SimpleSnapshot
		{
			public const int blue_troopFieldID = 1;
			public const int field_skill_positionFieldID = 2;
			public const int objectsFieldID = 3;
			public const int random_countFieldID = 4;
			public const int red_troopFieldID = 5;
			public const int skill_table_indexFieldID = 6;
			public const int sync_serialFieldID = 7;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static SimpleSnapshot DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new SimpleSnapshot());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static SimpleSnapshot Deserialize(Stream stream, SimpleSnapshot instance)
			{
				if (instance.blue_troop == null)
					instance.blue_troop = new List<Creature>();
				if (instance.field_skill_position == null)
					instance.field_skill_position = new List<int>();
				if (instance.objects == null)
					instance.objects = new List<Object>();
				if (instance.red_troop == null)
					instance.red_troop = new List<Creature>();
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 10:
							instance.blue_troop.Add(Creature.DeserializeLengthDelimited(stream));
							continue;

						case 16:
							instance.field_skill_position.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;

						case 26:
							instance.objects.Add(Object.DeserializeLengthDelimited(stream));
							continue;

						case 32:
							instance.random_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 42:
							instance.red_troop.Add(Creature.DeserializeLengthDelimited(stream));
							continue;

						case 48:
							instance.skill_table_index = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 56:
							instance.sync_serial = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, SimpleSnapshot instance)
			{
				// Each nested message is written to this scratch stream first, for its length.
				using (MemoryStream versionStream = new MemoryStream())
				{
					if (instance.blue_troop != null)
					{
						foreach (Creature instanceItem in instance.blue_troop)
						{
							stream.WriteByte(10);
							versionStream.SetLength(0);
							Creature.Serialize(versionStream, instanceItem);
							ProtocolParser.WriteBytes(stream, versionStream.ToArray());
						}
					}
					if (instance.field_skill_position != null)
					{
						foreach (int instanceItem in instance.field_skill_position)
						{
							stream.WriteByte(16);
							ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
						}
					}
					if (instance.objects != null)
					{
						foreach (Object instanceItem in instance.objects)
						{
							stream.WriteByte(26);
							versionStream.SetLength(0);
							Object.Serialize(versionStream, instanceItem);
							ProtocolParser.WriteBytes(stream, versionStream.ToArray());
						}
					}
					stream.WriteByte(32);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.random_count);
					if (instance.red_troop != null)
					{
						foreach (Creature instanceItem in instance.red_troop)
						{
							stream.WriteByte(42);
							versionStream.SetLength(0);
							Creature.Serialize(versionStream, instanceItem);
							ProtocolParser.WriteBytes(stream, versionStream.ToArray());
						}
					}
					stream.WriteByte(48);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_table_index);
					stream.WriteByte(56);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.sync_serial);
				}
			}

			public List<Creature> blue_troop { get; set; }
			public List<int> field_skill_position { get; set; }
			public List<Object> objects { get; set; }
			public int random_count { get; set; }
			public List<Creature> red_troop { get; set; }
			public int skill_table_index { get; set; }
			public int sync_serial { get; set; }
		}

		/// <summary>
		/// The creatures given to a guild member's level-up request.
		/// </summary>
		[Serializable]
		public class SupportCreatureInfo
		{
			public const int chat_idFieldID = 1;
			public const int creature_idsFieldID = 2;
			public const int target_user_idFieldID = 3;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static SupportCreatureInfo DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new SupportCreatureInfo());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static SupportCreatureInfo Deserialize(Stream stream, SupportCreatureInfo instance)
			{
				if (instance.creature_ids == null)
					instance.creature_ids = new List<int>();
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.chat_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.creature_ids.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;

						case 24:
							instance.target_user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, SupportCreatureInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.chat_id);
				if (instance.creature_ids != null)
				{
					foreach (int instanceItem in instance.creature_ids)
					{
						stream.WriteByte(16);
						ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
					}
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.target_user_id);
			}

			public long chat_id { get; set; }
			public List<int> creature_ids { get; set; }
			public int target_user_id { get; set; }
		}

		/// <summary>
		/// A dungeon swept without a battle.
		/// </summary>
		[Serializable]
		public class SweepDungeon
		{
			public const int dungeon_idFieldID = 1;
			public const int dungeon_typeFieldID = 2;
			public const int region_idFieldID = 3;
			public const int sweep_countFieldID = 4;
			public const int world_idFieldID = 5;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static SweepDungeon DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new SweepDungeon());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static SweepDungeon Deserialize(Stream stream, SweepDungeon instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.dungeon_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.dungeon_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.region_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 32:
							instance.sweep_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 40:
							instance.world_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, SweepDungeon instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_type);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.region_id);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.sweep_count);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.world_id);
			}

			public int dungeon_id { get; set; }
			public int dungeon_type { get; set; }
			public int region_id { get; set; }
			public int sweep_count { get; set; }
			public int world_id { get; set; }
		}

		/// <summary>
		/// Both sides' creature stats at the end of a duel.
		/// </summary>
		[Serializable]
		public class WriteData
		{
			public const int blue_nicknameFieldID = 1;
			public const int blue_read_dataFieldID = 2;
			public const int blue_user_idFieldID = 3;
			public const int duel_idFieldID = 4;
			public const int red_nicknameFieldID = 5;
			public const int red_read_dataFieldID = 6;
			public const int red_user_idFieldID = 7;

			/// <summary>
			/// Reads a varint length, then the message from that many bytes.
			/// </summary>
			public static WriteData DeserializeLengthDelimited(Stream stream)
			{
				using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
					return Deserialize(ms, new WriteData());
			}

			/// <summary>
			/// Fills the given instance until the end of the stream; repeated fields are appended to.
			/// </summary>
			public static WriteData Deserialize(Stream stream, WriteData instance)
			{
				if (instance.blue_read_data == null)
					instance.blue_read_data = new List<ReadData>();
				if (instance.red_read_data == null)
					instance.red_read_data = new List<ReadData>();
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 10:
							instance.blue_nickname = ProtocolParser.ReadString(stream);
							continue;

						case 18:
							instance.blue_read_data.Add(ReadData.DeserializeLengthDelimited(stream));
							continue;

						case 24:
							instance.blue_user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 32:
							instance.duel_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;

						case 42:
							instance.red_nickname = ProtocolParser.ReadString(stream);
							continue;

						case 50:
							instance.red_read_data.Add(ReadData.DeserializeLengthDelimited(stream));
							continue;

						case 56:
							instance.red_user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Fields this class does not know are skipped.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					if (key.Field == 0)
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					ProtocolParser.SkipKey(stream, key);
				}
				return instance;
			}

			/// <summary>
			/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
			/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
			/// </summary>
			public static void Serialize(Stream stream, WriteData instance)
			{
				// Each nested message is written to this scratch stream first, for its length.
				using (MemoryStream versionStream = new MemoryStream())
				{
					if (instance.blue_nickname != null)
					{
						stream.WriteByte(10);
						ProtocolParser.WriteString(stream, instance.blue_nickname);
					}
					if (instance.blue_read_data != null)
					{
						foreach (ReadData instanceItem in instance.blue_read_data)
						{
							stream.WriteByte(18);
							versionStream.SetLength(0);
							ReadData.Serialize(versionStream, instanceItem);
							ProtocolParser.WriteBytes(stream, versionStream.ToArray());
						}
					}
					stream.WriteByte(24);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.blue_user_id);
					stream.WriteByte(32);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.duel_id);
					if (instance.red_nickname != null)
					{
						stream.WriteByte(42);
						ProtocolParser.WriteString(stream, instance.red_nickname);
					}
					if (instance.red_read_data != null)
					{
						foreach (ReadData instanceItem in instance.red_read_data)
						{
							stream.WriteByte(50);
							versionStream.SetLength(0);
							ReadData.Serialize(versionStream, instanceItem);
							ProtocolParser.WriteBytes(stream, versionStream.ToArray());
						}
					}
					stream.WriteByte(56);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.red_user_id);
				}
			}

			public string blue_nickname { get; set; }
			public List<ReadData> blue_read_data { get; set; }
			public int blue_user_id { get; set; }
			public long duel_id { get; set; }
			public string red_nickname { get; set; }
			public List<ReadData> red_read_data { get; set; }
			public int red_user_id { get; set; }
		}
	}
}
