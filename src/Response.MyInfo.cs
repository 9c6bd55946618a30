/*
 * Encodes and decodes the player's account state as one Protocol Buffers message of several dozen
 * fields. Reading enters through Deserialize or DeserializeLengthDelimited, and both reach
 * DeserializeLength. That method creates any list that is missing, then loops over keys up to a
 * byte limit. It stores scalars and appends list elements, including nested Creature, Deck and
 * Achievement messages read by their own length-delimited readers. Serialize writes every field in
 * field order, using raw key bytes for the first fifteen fields and WriteKey for the rest, and the
 * byte-array and length-delimited writers wrap it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	public partial class Response
	{
		/// <summary>
		/// The player's own account state; field ids and the creating overloads are in Response.cs.
		/// The lists are created on reading, since that part's constructor leaves them null.
		/// </summary>
		public partial class MyInfo
		{
			public bool empty { get; set; }

			public string nickname { get; set; }

			public int rank { get; set; }

			public int exp { get; set; }

			public int gold { get; set; }

			public int gem { get; set; }

			public int selected_deck_id { get; set; }

			public int dungeon_progress_index { get; set; }

			public bool new_dungeon { get; set; }

			public int action_point { get; set; }

			/// <summary>
			/// Kept as a long, unlike the counts beside it, so the reader and writer carry all 64
			/// bits of the varint.
			/// </summary>
			public long action_point_time { get; set; }

			public int battle_point { get; set; }

			public long battle_point_time { get; set; }

			public int creature_point { get; set; }

			public int inventory_size { get; set; }

			public int item_inventory_size_weapon { get; set; }

			public int item_inventory_size_protection { get; set; }

			public int item_inventory_size_accessory { get; set; }

			public int item_inventory_size_rune { get; set; }

			public int guild_id { get; set; }

			public int guild_point { get; set; }

			public int requested_creature_id { get; set; }

			public long requested_creature_time { get; set; }

			public int raid_point { get; set; }

			public bool free_season { get; set; }

			public long season_start_time { get; set; }

			public long season_remain_time { get; set; }

			public int successive_victories_count { get; set; }

			public int battle_field_no { get; set; }

			public int league { get; set; }

			public int ladder_score { get; set; }

			public int win { get; set; }

			public int lose { get; set; }

			public bool is_pvp { get; set; }

			public int rental_reward { get; set; }

			public List<Creature> creature_list { get; set; }

			public List<Deck> decks { get; set; }

			public bool has_achievement_reward { get; set; }

			public List<int> clear_tutorial { get; set; }

			public int vip_grade { get; set; }

			public int vip_point { get; set; }

			public int free_cp_gacha_count { get; set; }

			public int monthly_item_remain_days { get; set; }

			public bool received_monthly_item_reward { get; set; }

			public int comeback_item_days { get; set; }

			public bool received_comeback_item_reward { get; set; }

			public int attendance_days { get; set; }

			public List<int> creature_max_level { get; set; }

			public bool today_first_login { get; set; }

			public int attendance_data_id { get; set; }

			public List<int> region_reward { get; set; }

			public int start_item_days { get; set; }

			public bool received_start_item_reward { get; set; }

			public int welcome_reward_days { get; set; }

			public bool daily_roulette { get; set; }

			public int sweep_ticket { get; set; }

			public bool has_quest_reward { get; set; }

			public bool has_event_quest_reward { get; set; }

			public List<Achievement> star_progress { get; set; }

			public List<int> star_dungeon_ids { get; set; }

			public List<int> star_count { get; set; }

			public int hard_progress_index { get; set; }

			public int token { get; set; }

			public bool new_hard_dungeon { get; set; }

			public int recommended_count { get; set; }

			public bool is_recommended { get; set; }

			public bool has_guild_quest_reward { get; set; }

			public int hell_progress_index { get; set; }

			public int crystal { get; set; }

			public bool new_hell_dungeon { get; set; }

			public int advent_point { get; set; }

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static MyInfo Deserialize(Stream stream, MyInfo instance)
			{
				// stream.Length needs a stream that supports seeking; on one that does not, the
				// call throws before any field is read.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static MyInfo DeserializeLengthDelimited(Stream stream, MyInfo instance)
			{
				// The prefix is a varint count of body bytes; for example, 0xC8 0x01 announces 200
				// bytes, which then become the limit in DeserializeLength.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			/// <summary>
			/// Keys of fields 1 to 15 fit one byte and are matched directly; higher fields are matched
			/// by number after ReadKey. Repeated fields add one element per key; unknown fields are
			/// skipped.
			/// </summary>
			public static MyInfo DeserializeLength(Stream stream, int length, MyInfo instance)
			{
				// A list that is already set is kept as it is. Reading into a reused instance
				// therefore appends after the list's earlier elements instead of replacing them.
				if (instance.creature_list == null)
					instance.creature_list = new List<Creature>();
				if (instance.decks == null)
					instance.decks = new List<Deck>();
				if (instance.clear_tutorial == null)
					instance.clear_tutorial = new List<int>();
				if (instance.creature_max_level == null)
					instance.creature_max_level = new List<int>();
				if (instance.region_reward == null)
					instance.region_reward = new List<int>();
				if (instance.star_progress == null)
					instance.star_progress = new List<Achievement>();
				if (instance.star_dungeon_ids == null)
					instance.star_dungeon_ids = new List<int>();
				if (instance.star_count == null)
					instance.star_count = new List<int>();
				// limit is absolute, so reading stops at the end of this message even when more
				// data follows it in the stream.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					// ReadByte returns -1 at the end of the stream. A message cut short before
					// limit therefore throws here rather than returning as if it were complete.
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						// Key 8 is field 1 with wire type 0; ReadBool reads that varint as a flag.
						case 8:
							instance.empty = ProtocolParser.ReadBool(stream);
							continue;
						// Key 18 is field 2 with wire type 2: a length prefix followed by the
						// string's UTF-8 bytes.
						case 18:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.exp = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.gold = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.gem = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.selected_deck_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 64:
							instance.dungeon_progress_index = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 72:
							instance.new_dungeon = ProtocolParser.ReadBool(stream);
							continue;
						case 80:
							instance.action_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 88:
							instance.action_point_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 96:
							instance.battle_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 104:
							instance.battle_point_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 112:
							instance.creature_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						// 120 is 15 shifted left by three, the highest field whose varint key fits
						// in one byte. Field 16 would need the key 128, written as the two bytes
						// 0x80 0x01, so such a key never matches this switch.
						case 120:
							instance.inventory_size = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// ReadKey treats the byte already consumed as the key's first byte and reads
					// the rest of the varint, so a two-byte key is decoded without moving the
					// stream back.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						// Field number 0 is never valid in this format. A zero here means the
						// bytes are not positioned at a key, so reading stops with an exception
						// instead of trying to skip.
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
						// Each case label is a field-id constant that Serialize also uses in its
						// WriteKey calls, so renumbering a field changes reading and writing
						// together.
						case item_inventory_size_weaponFieldID:
							instance.item_inventory_size_weapon = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case item_inventory_size_protectionFieldID:
							instance.item_inventory_size_protection = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case item_inventory_size_accessoryFieldID:
							instance.item_inventory_size_accessory = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case item_inventory_size_runeFieldID:
							instance.item_inventory_size_rune = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case guild_idFieldID:
							instance.guild_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case guild_pointFieldID:
							instance.guild_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case requested_creature_idFieldID:
							instance.requested_creature_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case requested_creature_timeFieldID:
							// Time values are read as 64 bits and kept whole. The int fields
							// truncate the same read to 32 bits, which still returns a written -1
							// as -1.
							instance.requested_creature_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case raid_pointFieldID:
							instance.raid_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case free_seasonFieldID:
							instance.free_season = ProtocolParser.ReadBool(stream);
							continue;
						case season_start_timeFieldID:
							instance.season_start_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case season_remain_timeFieldID:
							instance.season_remain_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case successive_victories_countFieldID:
							instance.successive_victories_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case battle_field_noFieldID:
							instance.battle_field_no = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case leagueFieldID:
							instance.league = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case ladder_scoreFieldID:
							instance.ladder_score = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case winFieldID:
							instance.win = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case loseFieldID:
							instance.lose = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case is_pvpFieldID:
							instance.is_pvp = ProtocolParser.ReadBool(stream);
							continue;
						case rental_rewardFieldID:
							instance.rental_reward = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case creature_listFieldID:
							// Serialize writes each creature under its own length-delimited key,
							// so reading appends one creature per key, in the order the keys
							// arrive.
							instance.creature_list.Add(Creature.DeserializeLengthDelimited(stream));
							continue;
						case decksFieldID:
							// Decks follow the same pattern as creatures: one nested message per
							// key, appended in arrival order.
							instance.decks.Add(Deck.DeserializeLengthDelimited(stream));
							continue;
						case has_achievement_rewardFieldID:
							instance.has_achievement_reward = ProtocolParser.ReadBool(stream);
							continue;
						case clear_tutorialFieldID:
							// Values are appended as they arrive, so both order and duplicates are
							// kept; nothing here checks that a tutorial id appears only once.
							instance.clear_tutorial.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case vip_gradeFieldID:
							instance.vip_grade = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case vip_pointFieldID:
							instance.vip_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case free_cp_gacha_countFieldID:
							instance.free_cp_gacha_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case monthly_item_remain_daysFieldID:
							instance.monthly_item_remain_days = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case received_monthly_item_rewardFieldID:
							instance.received_monthly_item_reward = ProtocolParser.ReadBool(stream);
							continue;
						case comeback_item_daysFieldID:
							instance.comeback_item_days = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case received_comeback_item_rewardFieldID:
							instance.received_comeback_item_reward = ProtocolParser.ReadBool(stream);
							continue;
						case attendance_daysFieldID:
							instance.attendance_days = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case creature_max_levelFieldID:
							// One level is appended per key, in stream order; the list's length is
							// simply the number of keys received.
							instance.creature_max_level.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case today_first_loginFieldID:
							instance.today_first_login = ProtocolParser.ReadBool(stream);
							continue;
						case attendance_data_idFieldID:
							instance.attendance_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case region_rewardFieldID:
							instance.region_reward.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case start_item_daysFieldID:
							instance.start_item_days = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case received_start_item_rewardFieldID:
							instance.received_start_item_reward = ProtocolParser.ReadBool(stream);
							continue;
						case welcome_reward_daysFieldID:
							instance.welcome_reward_days = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case daily_rouletteFieldID:
							instance.daily_roulette = ProtocolParser.ReadBool(stream);
							continue;
						case sweep_ticketFieldID:
							instance.sweep_ticket = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case has_quest_rewardFieldID:
							instance.has_quest_reward = ProtocolParser.ReadBool(stream);
							continue;
						case has_event_quest_rewardFieldID:
							instance.has_event_quest_reward = ProtocolParser.ReadBool(stream);
							continue;
						case star_progressFieldID:
							// Each achievement is a nested length-delimited message, appended in
							// the order its key appears.
							instance.star_progress.Add(Achievement.DeserializeLengthDelimited(stream));
							continue;
						case star_dungeon_idsFieldID:
							// star_dungeon_ids and star_count are filled independently, each in
							// arrival order; nothing here keeps their lengths equal.
							instance.star_dungeon_ids.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case star_countFieldID:
							instance.star_count.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case hard_progress_indexFieldID:
							instance.hard_progress_index = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case tokenFieldID:
							instance.token = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case new_hard_dungeonFieldID:
							instance.new_hard_dungeon = ProtocolParser.ReadBool(stream);
							continue;
						case recommended_countFieldID:
							instance.recommended_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case is_recommendedFieldID:
							instance.is_recommended = ProtocolParser.ReadBool(stream);
							continue;
						case has_guild_quest_rewardFieldID:
							instance.has_guild_quest_reward = ProtocolParser.ReadBool(stream);
							continue;
						case hell_progress_indexFieldID:
							instance.hell_progress_index = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case crystalFieldID:
							instance.crystal = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case new_hell_dungeonFieldID:
							instance.new_hell_dungeon = ProtocolParser.ReadBool(stream);
							continue;
						case advent_pointFieldID:
							instance.advent_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						default:
							// SkipKey uses the key's wire type to step over the value, so a
							// message carrying fields this reader does not know still parses to
							// the end.
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// A field whose value crossed limit leaves Position beyond it, which is reported
				// here rather than letting the next message start mid-value.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, MyInfo instance)
			{
				// Scalars are always written, even when zero or false, so the output does not
				// shrink for default values.
				stream.WriteByte(8);
				// WriteBool emits a single varint byte, 1 for true and 0 for false.
				ProtocolParser.WriteBool(stream, instance.empty);
				// A null nickname is left out. Reading the result into a new instance then leaves
				// nickname null, the same as before.
				if (instance.nickname != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(24);
				// A negative int is sign-extended when cast to ulong, so a rank of -1 takes ten
				// varint bytes rather than one.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.exp);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.gold);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.gem);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.selected_deck_id);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_progress_index);
				stream.WriteByte(72);
				ProtocolParser.WriteBool(stream, instance.new_dungeon);
				stream.WriteByte(80);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.action_point);
				stream.WriteByte(88);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.action_point_time);
				stream.WriteByte(96);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.battle_point);
				stream.WriteByte(104);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.battle_point_time);
				stream.WriteByte(112);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_point);
				stream.WriteByte(120);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.inventory_size);
				// WriteKey encodes the field number shifted left by three, with the wire type in
				// the low bits, as a varint of as many bytes as needed; field 16 with Varint, for
				// example, becomes 0x80 0x01.
				ProtocolParser.WriteKey(stream, new Key(item_inventory_size_weaponFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.item_inventory_size_weapon);
				ProtocolParser.WriteKey(stream, new Key(item_inventory_size_protectionFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.item_inventory_size_protection);
				ProtocolParser.WriteKey(stream, new Key(item_inventory_size_accessoryFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.item_inventory_size_accessory);
				ProtocolParser.WriteKey(stream, new Key(item_inventory_size_runeFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.item_inventory_size_rune);
				ProtocolParser.WriteKey(stream, new Key(guild_idFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_id);
				ProtocolParser.WriteKey(stream, new Key(guild_pointFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_point);
				ProtocolParser.WriteKey(stream, new Key(requested_creature_idFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.requested_creature_id);
				ProtocolParser.WriteKey(stream, new Key(requested_creature_timeFieldID, Wire.Varint));
				// Written with all 64 bits, matching the long read in DeserializeLength.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.requested_creature_time);
				ProtocolParser.WriteKey(stream, new Key(raid_pointFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_point);
				ProtocolParser.WriteKey(stream, new Key(free_seasonFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.free_season);
				ProtocolParser.WriteKey(stream, new Key(season_start_timeFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.season_start_time);
				ProtocolParser.WriteKey(stream, new Key(season_remain_timeFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.season_remain_time);
				ProtocolParser.WriteKey(stream, new Key(successive_victories_countFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.successive_victories_count);
				ProtocolParser.WriteKey(stream, new Key(battle_field_noFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.battle_field_no);
				ProtocolParser.WriteKey(stream, new Key(leagueFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
				ProtocolParser.WriteKey(stream, new Key(ladder_scoreFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_score);
				ProtocolParser.WriteKey(stream, new Key(winFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.win);
				ProtocolParser.WriteKey(stream, new Key(loseFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.lose);
				ProtocolParser.WriteKey(stream, new Key(is_pvpFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.is_pvp);
				ProtocolParser.WriteKey(stream, new Key(rental_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rental_reward);
				// Every element gets its own key. An empty or null list writes nothing, and
				// reading the result gives back an empty list rather than null.
				if (instance.creature_list != null)
				{
					foreach (Creature item in instance.creature_list)
					{
						// The key carries LengthDelimited because
						// Creature.SerializeLengthDelimited writes a byte count ahead of the
						// creature's body.
						ProtocolParser.WriteKey(stream, new Key(creature_listFieldID, Wire.LengthDelimited));
						Creature.SerializeLengthDelimited(stream, item);
					}
				}
				if (instance.decks != null)
				{
					foreach (Deck item in instance.decks)
					{
						ProtocolParser.WriteKey(stream, new Key(decksFieldID, Wire.LengthDelimited));
						Deck.SerializeLengthDelimited(stream, item);
					}
				}
				ProtocolParser.WriteKey(stream, new Key(has_achievement_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.has_achievement_reward);
				// Each tutorial id is written as its own varint key-value pair, in list order,
				// which is the order the reader appends them back.
				if (instance.clear_tutorial != null)
				{
					foreach (int item in instance.clear_tutorial)
					{
						ProtocolParser.WriteKey(stream, new Key(clear_tutorialFieldID, Wire.Varint));
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				ProtocolParser.WriteKey(stream, new Key(vip_gradeFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.vip_grade);
				ProtocolParser.WriteKey(stream, new Key(vip_pointFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.vip_point);
				ProtocolParser.WriteKey(stream, new Key(free_cp_gacha_countFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.free_cp_gacha_count);
				ProtocolParser.WriteKey(stream, new Key(monthly_item_remain_daysFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.monthly_item_remain_days);
				ProtocolParser.WriteKey(stream, new Key(received_monthly_item_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.received_monthly_item_reward);
				ProtocolParser.WriteKey(stream, new Key(comeback_item_daysFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.comeback_item_days);
				ProtocolParser.WriteKey(stream, new Key(received_comeback_item_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.received_comeback_item_reward);
				ProtocolParser.WriteKey(stream, new Key(attendance_daysFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.attendance_days);
				if (instance.creature_max_level != null)
				{
					foreach (int item in instance.creature_max_level)
					{
						ProtocolParser.WriteKey(stream, new Key(creature_max_levelFieldID, Wire.Varint));
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				ProtocolParser.WriteKey(stream, new Key(today_first_loginFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.today_first_login);
				ProtocolParser.WriteKey(stream, new Key(attendance_data_idFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.attendance_data_id);
				if (instance.region_reward != null)
				{
					foreach (int item in instance.region_reward)
					{
						ProtocolParser.WriteKey(stream, new Key(region_rewardFieldID, Wire.Varint));
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				ProtocolParser.WriteKey(stream, new Key(start_item_daysFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.start_item_days);
				ProtocolParser.WriteKey(stream, new Key(received_start_item_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.received_start_item_reward);
				ProtocolParser.WriteKey(stream, new Key(welcome_reward_daysFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.welcome_reward_days);
				ProtocolParser.WriteKey(stream, new Key(daily_rouletteFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.daily_roulette);
				ProtocolParser.WriteKey(stream, new Key(sweep_ticketFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.sweep_ticket);
				ProtocolParser.WriteKey(stream, new Key(has_quest_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.has_quest_reward);
				ProtocolParser.WriteKey(stream, new Key(has_event_quest_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.has_event_quest_reward);
				// Achievements are written with the same key-then-length-prefixed-body pattern as
				// creatures and decks.
				if (instance.star_progress != null)
				{
					foreach (Achievement item in instance.star_progress)
					{
						ProtocolParser.WriteKey(stream, new Key(star_progressFieldID, Wire.LengthDelimited));
						Achievement.SerializeLengthDelimited(stream, item);
					}
				}
				// star_dungeon_ids and star_count are written as two separate runs of keys, each
				// in its own list order.
				if (instance.star_dungeon_ids != null)
				{
					foreach (int item in instance.star_dungeon_ids)
					{
						ProtocolParser.WriteKey(stream, new Key(star_dungeon_idsFieldID, Wire.Varint));
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				if (instance.star_count != null)
				{
					foreach (int item in instance.star_count)
					{
						ProtocolParser.WriteKey(stream, new Key(star_countFieldID, Wire.Varint));
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				ProtocolParser.WriteKey(stream, new Key(hard_progress_indexFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.hard_progress_index);
				ProtocolParser.WriteKey(stream, new Key(tokenFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.token);
				ProtocolParser.WriteKey(stream, new Key(new_hard_dungeonFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.new_hard_dungeon);
				ProtocolParser.WriteKey(stream, new Key(recommended_countFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.recommended_count);
				ProtocolParser.WriteKey(stream, new Key(is_recommendedFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.is_recommended);
				ProtocolParser.WriteKey(stream, new Key(has_guild_quest_rewardFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.has_guild_quest_reward);
				ProtocolParser.WriteKey(stream, new Key(hell_progress_indexFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.hell_progress_index);
				ProtocolParser.WriteKey(stream, new Key(crystalFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.crystal);
				ProtocolParser.WriteKey(stream, new Key(new_hell_dungeonFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.new_hell_dungeon);
				ProtocolParser.WriteKey(stream, new Key(advent_pointFieldID, Wire.Varint));
				// advent_point is the last field written; the message carries no end marker, so
				// the reader relies on its byte limit to know where the message stops.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.advent_point);
			}

			public static byte[] SerializeToBytes(MyInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					// ToArray copies only the bytes written, not the stream's spare capacity.
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, MyInfo instance)
			{
				// The whole message is serialized first, because its length must come before it.
				// For example, a 200-byte body gets the prefix 0xC8 0x01.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
