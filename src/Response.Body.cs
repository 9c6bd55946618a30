/*
 * Decodes and encodes the one protocol-buffer message that carries every server answer, using
 * SilentOrbit's ProtocolParser. The constructor gives each repeated field an empty list, and every
 * Deserialize overload ends in DeserializeLength, which reads keys until the given byte count is
 * used up. Serialize writes the fields back in declaration order. It always writes numbers and
 * flags, and skips null messages and strings. SerializeLengthDelimited builds on SerializeToBytes
 * so that a Response can itself be nested or framed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// The body of every server answer and notify: each handler reads the fields of its command.
	/// Field ids above 15 take two-byte keys; ids 16 to 64 that the nested messages of
	/// Response.NoticesAndOptions.cs use as key bytes are fixed by those lines.
	/// </summary>
	public partial class Response
	{
		/// <summary>
		/// How well a creature or item upgrade went.
		/// </summary>
		public enum UpgradeType
		{
			/// <summary>
			/// Values start at 1, so a Response whose upgrade_type was never set holds 0, which
			/// names no member.
			/// </summary>
			NORMAL_UPGRADE = 1,
			GREAT_UPGRADE = 2,
			SUPER_UPGRADE = 3
		}

		/// <summary>
		/// These are the field numbers as sent. A field's key is its number times 8 plus the wire
		/// type: 0 for varints, and 2 for strings, bytes and messages. So field 1 as a varint has
		/// key 8, and field 2 holding a message has key 18.
		/// </summary>
		public const int error_codeFieldID = 1;
		/// <summary>
		/// Fields 2, 3 and 4 share the ServerInfo message type, so only the number tells them apart
		/// on the wire.
		/// </summary>
		public const int server_infoFieldID = 2;
		public const int chatting_server_infoFieldID = 3;
		public const int arena_server_infoFieldID = 4;
		public const int server_noticeFieldID = 5;
		public const int option_viewFieldID = 6;
		public const int popup_listFieldID = 7;
		/// <summary>
		/// Fields 8 and 9 are strings, so their keys are 8 × 8 + 2 = 66 and 9 × 8 + 2 = 74, the
		/// bytes matched in the reader.
		/// </summary>
		public const int end_popup_more_game_urlFieldID = 8;
		public const int end_popup_web_view_urlFieldID = 9;
		public const int my_infoFieldID = 10;
		public const int new_mark_infoFieldID = 11;
		public const int contents_controlFieldID = 12;
		public const int server_goldFieldID = 13;
		public const int server_gemFieldID = 14;
		/// <summary>
		/// Field 15 is the last whose key fits one byte: 15 × 8 = 120 for a varint.
		/// </summary>
		public const int server_apFieldID = 15;
		/// <summary>
		/// Number 16 goes to guild_listFieldID, declared further down. From 17 on, the key takes
		/// two varint bytes: 17 × 8 = 136 is sent as 0x88 0x01.
		/// </summary>
		public const int server_bpFieldID = 17;
		public const int try_raid_infoFieldID = 18;
		public const int server_cpFieldID = 19;
		public const int server_crystalFieldID = 20;
		public const int server_tokenFieldID = 21;
		public const int server_sweep_ticketFieldID = 22;
		public const int server_advent_pointFieldID = 23;
		public const int dungeon_infoFieldID = 24;
		public const int server_guild_expFieldID = 25;
		public const int event_dungeon_listFieldID = 26;
		public const int server_guild_goldFieldID = 27;
		public const int server_guild_pointFieldID = 28;
		public const int server_special_roulette_pointFieldID = 29;
		public const int rewardsFieldID = 30;
		/// <summary>
		/// Field 31 holds a single Item; field 133 holds the repeated item_list. Both use Item's
		/// length-delimited form.
		/// </summary>
		public const int itemFieldID = 31;
		/// <summary>
		/// Number 32 is skipped in this run because it belongs to changed_deck_infoFieldID below.
		/// </summary>
		public const int upgrade_creatureFieldID = 33;
		public const int commandFieldID = 34;
		public const int upgrade_typeFieldID = 35;
		public const int levelup_creature_infoFieldID = 36;
		public const int received_creaturesFieldID = 37;
		public const int is_recipe_creatureFieldID = 38;
		public const int dungeon_gain_user_expFieldID = 39;
		public const int dungeon_gain_goldFieldID = 40;
		public const int dungeon_gain_creature_expFieldID = 41;
		public const int dungeon_gain_crystal_bonusFieldID = 42;
		public const int sweep_dungeon_resultFieldID = 43;
		public const int hottime_event_listFieldID = 44;
		public const int active_event_regionsFieldID = 45;
		public const int pvp_event_listFieldID = 46;
		public const int achievement_progressFieldID = 47;
		public const int quest_progressFieldID = 48;
		public const int event_quest_progressFieldID = 49;
		public const int guild_quest_progressFieldID = 50;
		public const int received_quest_achievement_rewardsFieldID = 51;
		public const int buy_package_infoFieldID = 52;
		public const int has_purchased_grown_up_packageFieldID = 53;
		public const int has_purchased_adventure_packageFieldID = 54;
		public const int is_first_purchase_eventFieldID = 55;
		public const int server_raid_pointFieldID = 56;
		public const int first_purchase_indexFieldID = 57;
		public const int is_first_gachaFieldID = 58;
		public const int is_first_item_gachaFieldID = 59;
		public const int purchase_bonus_percentFieldID = 60;
		public const int purchase_bonus_end_dateFieldID = 61;
		public const int gem_free_gacha_remain_timeFieldID = 62;
		public const int gem_free_item_gacha_remain_timeFieldID = 63;
		public const int duel_recordsFieldID = 64;
		public const int cp_free_gacha_remain_timeFieldID = 65;
		public const int play_timeFieldID = 66;
		public const int receive_play_time_rewardsFieldID = 67;
		public const int shop_itemsFieldID = 68;
		public const int vip_purchase_resultFieldID = 69;
		public const int vip_creature_receiveFieldID = 70;
		public const int purchase_txn_idFieldID = 71;
		public const int zalo_purchase_txn_idFieldID = 72;
		public const int purchase_event_bannerFieldID = 73;
		public const int purchase_event_infoFieldID = 74;
		public const int purchase_event_achieve_countFieldID = 75;
		public const int event_infoFieldID = 76;
		public const int event_achieve_countFieldID = 77;
		public const int remain_event_end_dateFieldID = 78;
		public const int remain_purchase_end_dateFieldID = 79;
		public const int creature_bookFieldID = 80;
		public const int creature_book_pointFieldID = 81;
		public const int mailsFieldID = 82;
		public const int friend_info_listFieldID = 83;
		public const int recommend_friend_request_countFieldID = 84;
		public const int remain_timeFieldID = 85;
		public const int user_infoFieldID = 86;
		public const int guest_infoFieldID = 87;
		public const int guest_serialFieldID = 88;
		public const int my_guild_infoFieldID = 89;
		public const int guild_log_listFieldID = 90;
		public const int raid_listFieldID = 91;
		public const int raid_recordFieldID = 92;
		public const int raid_damageFieldID = 93;
		public const int donation_countFieldID = 94;
		public const int donator_nicknameFieldID = 95;
		public const int guild_raid_rank_listFieldID = 96;
		public const int user_raid_rank_listFieldID = 97;
		public const int my_rankingFieldID = 98;
		public const int top100_my_rankingFieldID = 99;
		public const int ranking_listFieldID = 100;
		public const int user_rank_listFieldID = 101;
		public const int challenge_rank_listFieldID = 102;
		public const int creature_book_point_rank_listFieldID = 103;
		public const int challenge_tower_info_listFieldID = 104;
		public const int challenge_tower_progress_indexFieldID = 105;
		public const int challenge_tower_enter_countFieldID = 106;
		public const int challenge_tower_enter_count_buy_countFieldID = 107;
		public const int challenge_tower_sweep_countFieldID = 108;
		public const int challenge_tower_reward_reset_timeFieldID = 109;
		public const int challenge_tower_reward_idFieldID = 110;
		public const int challenge_tower_frined_countFieldID = 111;
		public const int mix_recipe_listFieldID = 112;
		public const int pvp_questFieldID = 113;
		public const int duel_snapshotFieldID = 114;
		public const int duel_resultFieldID = 115;
		public const int connected_opponentFieldID = 116;
		public const int is_pvp_hp_revisionFieldID = 117;
		public const int hp_revision_dataFieldID = 118;
		public const int macro_chat_noFieldID = 119;
		public const int replay_dataFieldID = 120;
		public const int roulette_reward_noFieldID = 121;
		public const int special_roulette_indexFieldID = 122;
		public const int special_roulette_reward_noFieldID = 123;
		public const int special_roulette_start_dateFieldID = 124;
		public const int special_roulette_end_dateFieldID = 125;
		public const int special_roulette_remain_timeFieldID = 126;
		public const int free_special_rouletteFieldID = 127;
		public const int last_buy_indexFieldID = 128;
		public const int lucky_ruby_start_timeFieldID = 129;
		public const int lucky_ruby_end_timeFieldID = 130;
		public const int lucky_ruby_log_listFieldID = 131;
		public const int creature_listFieldID = 132;
		public const int item_listFieldID = 133;
		public const int guild_member_listFieldID = 134;
		public const int received_challenge_wave_rewardsFieldID = 135;
		/// <summary>
		/// 136 is the highest number used here. Its varint key, 136 × 8 = 1088, still fits in two
		/// bytes.
		/// </summary>
		public const int challenge_arena_deckFieldID = 136;
		/// <summary>
		/// Field 32 (the changed deck) is sent by the server but read by no part of this client;
		/// its id is kept so that no other field takes it.
		/// </summary>
		public const int guild_listFieldID = 16;
		/// <summary>
		/// No case in DeserializeLength names this id, so a field 32 that arrives falls to the
		/// default branch and is skipped by its wire type.
		/// </summary>
		public const int changed_deck_infoFieldID = 32;

		/// <summary>
		/// error_code is read as a varint and cast to int, and it stays 0 when the field is absent.
		/// </summary>
		public int error_code { get; set; }

		/// <summary>
		/// Message fields like this one stay null until their key is read, unlike the lists, which
		/// the constructor creates.
		/// </summary>
		public ServerInfo server_info { get; set; }

		public ServerInfo chatting_server_info { get; set; }

		public ServerInfo arena_server_info { get; set; }

		/// <summary>
		/// This is a repeated message field: each field 5 key adds one ServerNotice, in arrival
		/// order.
		/// </summary>
		public List<ServerNotice> server_notice { get; set; }

		public OptionView option_view { get; set; }

		public List<PopupInfo> popup_list { get; set; }

		/// <summary>
		/// Strings are null when absent, and Serialize then leaves them out.
		/// </summary>
		public string end_popup_more_game_url { get; set; }

		public string end_popup_web_view_url { get; set; }

		public MyInfo my_info { get; set; }

		public NewMarkInfo new_mark_info { get; set; }

		public ContentsControl contents_control { get; set; }

		/// <summary>
		/// Plain numbers default to 0 when the field is missing. That looks the same as a sent 0,
		/// so a reader cannot tell the two apart.
		/// </summary>
		public int server_gold { get; set; }

		public int server_gem { get; set; }

		public int server_ap { get; set; }

		public int server_bp { get; set; }

		/// <summary>
		/// Nested messages above field 15, such as this one at 18, still arrive as one
		/// length-prefixed block after a two-byte key.
		/// </summary>
		public TryRaidInfo try_raid_info { get; set; }

		public int server_cp { get; set; }

		public int server_crystal { get; set; }

		public int server_token { get; set; }

		public int server_sweep_ticket { get; set; }

		public int server_advent_point { get; set; }

		public DungeonInfo dungeon_info { get; set; }

		public int server_guild_exp { get; set; }

		public List<EventDungeon> event_dungeon_list { get; set; }

		public int server_guild_gold { get; set; }

		public int server_guild_point { get; set; }

		public int server_special_roulette_point { get; set; }

		/// <summary>
		/// Rewards accumulate one per field 30 key. A response without any leaves the list empty,
		/// never null.
		/// </summary>
		public List<Reward> rewards { get; set; }

		public Item item { get; set; }

		public Creature upgrade_creature { get; set; }

		public Command command { get; set; }

		/// <summary>
		/// Any number read is cast into the enum, so values outside 1 to 3 are kept as they are.
		/// </summary>
		public UpgradeType upgrade_type { get; set; }

		/// <summary>
		/// levelup_creature_info, received_creatures, creature_list and upgrade_creature all use
		/// Creature. The first three are lists that grow by one element per key. The last is one
		/// message, replaced by each field 33 read.
		/// </summary>
		public List<Creature> levelup_creature_info { get; set; }

		public List<Creature> received_creatures { get; set; }

		/// <summary>
		/// Flags are read with ReadBool and default to false when absent.
		/// </summary>
		public bool is_recipe_creature { get; set; }

		public int dungeon_gain_user_exp { get; set; }

		public int dungeon_gain_gold { get; set; }

		public int dungeon_gain_creature_exp { get; set; }

		public int dungeon_gain_crystal_bonus { get; set; }

		public SweepDungeonResult sweep_dungeon_result { get; set; }

		public List<EventRegion> hottime_event_list { get; set; }

		public List<EventRegion> active_event_regions { get; set; }

		public List<PvpEvent> pvp_event_list { get; set; }

		public List<Achievement> achievement_progress { get; set; }

		public List<Achievement> quest_progress { get; set; }

		public List<Achievement> event_quest_progress { get; set; }

		public List<Achievement> guild_quest_progress { get; set; }

		/// <summary>
		/// An int list is read one varint per key, and its order is the order in which the values
		/// were sent.
		/// </summary>
		public List<int> received_quest_achievement_rewards { get; set; }

		public List<AchievePackage> buy_package_info { get; set; }

		public bool has_purchased_grown_up_package { get; set; }

		public bool has_purchased_adventure_package { get; set; }

		public bool is_first_purchase_event { get; set; }

		public int server_raid_point { get; set; }

		public List<int> first_purchase_index { get; set; }

		public bool is_first_gacha { get; set; }

		public bool is_first_item_gacha { get; set; }

		public int purchase_bonus_percent { get; set; }

		public long purchase_bonus_end_date { get; set; }

		public int gem_free_gacha_remain_time { get; set; }

		public int gem_free_item_gacha_remain_time { get; set; }

		public List<DuelRecord> duel_records { get; set; }

		public int cp_free_gacha_remain_time { get; set; }

		public int play_time { get; set; }

		public List<int> receive_play_time_rewards { get; set; }

		public List<ShopItem> shop_items { get; set; }

		public bool vip_purchase_result { get; set; }

		public List<int> vip_creature_receive { get; set; }

		/// <summary>
		/// purchase_txn_id is a string, while zalo_purchase_txn_id below is a long; they are
		/// separate fields, 71 and 72.
		/// </summary>
		public string purchase_txn_id { get; set; }

		public long zalo_purchase_txn_id { get; set; }

		public PurchaseEventBanner purchase_event_banner { get; set; }

		public List<PurchaseEvent> purchase_event_info { get; set; }

		public int purchase_event_achieve_count { get; set; }

		public List<EventInfo> event_info { get; set; }

		public int event_achieve_count { get; set; }

		public long remain_event_end_date { get; set; }

		public long remain_purchase_end_date { get; set; }

		/// <summary>
		/// This is the one list of unsigned numbers. Each element is read with ReadUInt32 and
		/// written with WriteUInt32, instead of the cast 64-bit read used for the int lists.
		/// </summary>
		public List<uint> creature_book { get; set; }

		public int creature_book_point { get; set; }

		public List<Mail> mails { get; set; }

		public List<FriendInfo> friend_info_list { get; set; }

		public int recommend_friend_request_count { get; set; }

		public long remain_time { get; set; }

		public UserInfo user_info { get; set; }

		public Guest guest_info { get; set; }

		public string guest_serial { get; set; }

		public GuildInfo my_guild_info { get; set; }

		public List<ChatMessage> guild_log_list { get; set; }

		public List<RaidInfo> raid_list { get; set; }

		/// <summary>
		/// raid_record holds one RaidInfo and raid_list holds many; both go through RaidInfo's
		/// length-delimited reader.
		/// </summary>
		public RaidInfo raid_record { get; set; }

		public int raid_damage { get; set; }

		public int donation_count { get; set; }

		/// <summary>
		/// This is the one list of strings, and each nickname has its own field 95 key.
		/// </summary>
		public List<string> donator_nickname { get; set; }

		public List<GuildRaidRankInfo> guild_raid_rank_list { get; set; }

		public List<UserRaidRankInfo> user_raid_rank_list { get; set; }

		public int my_ranking { get; set; }

		public int top100_my_ranking { get; set; }

		public List<UserInfo> ranking_list { get; set; }

		public List<UserRankInfo> user_rank_list { get; set; }

		public List<ChallengeArenaRankInfo> challenge_rank_list { get; set; }

		public List<CreatureBookPointRankInfo> creature_book_point_rank_list { get; set; }

		public List<ChallengeTowerInfo> challenge_tower_info_list { get; set; }

		public int challenge_tower_progress_index { get; set; }

		public int challenge_tower_enter_count { get; set; }

		public int challenge_tower_enter_count_buy_count { get; set; }

		public int challenge_tower_sweep_count { get; set; }

		public long challenge_tower_reward_reset_time { get; set; }

		public int challenge_tower_reward_id { get; set; }

		public int challenge_tower_frined_count { get; set; }

		public List<MixRecipeInfo> mix_recipe_list { get; set; }

		public PvpQuest pvp_quest { get; set; }

		public DuelSnapshot duel_snapshot { get; set; }

		public DuelResult duel_result { get; set; }

		public bool connected_opponent { get; set; }

		public bool is_pvp_hp_revision { get; set; }

		public SyncCheck hp_revision_data { get; set; }

		public int macro_chat_no { get; set; }

		/// <summary>
		/// This is the only bytes field. It is null when absent, and otherwise holds the raw bytes
		/// of one length-delimited field.
		/// </summary>
		public byte[] replay_data { get; set; }

		public int roulette_reward_no { get; set; }

		public int special_roulette_index { get; set; }

		public int special_roulette_reward_no { get; set; }

		public long special_roulette_start_date { get; set; }

		public long special_roulette_end_date { get; set; }

		public long special_roulette_remain_time { get; set; }

		public bool free_special_roulette { get; set; }

		public int last_buy_index { get; set; }

		public long lucky_ruby_start_time { get; set; }

		public long lucky_ruby_end_time { get; set; }

		public List<ChatMessage> lucky_ruby_log_list { get; set; }

		public List<Creature> creature_list { get; set; }

		public List<Item> item_list { get; set; }

		/// <summary>
		/// The guilds of GET_GUILD_LIST, best ranked first.
		/// </summary>
		public List<GuildInfo> guild_list { get; set; }

		/// <summary>
		/// The members of the player's guild (GET_GUILD_MEMBERS).
		/// </summary>
		public List<OneLineUserInfo> guild_member_list { get; set; }

		/// <summary>
		/// The arena's wave rewards (508_ChallengeWaveReward no) the player has received, with the
		/// arena info (GET_CHALLENGE_ARENA_INFO, GET_RANKING_CHALLENGE_ARENA).
		/// </summary>
		public List<int> received_challenge_wave_rewards { get; set; }

		/// <summary>
		/// The arena deck kept by CHANGE_CHALLENGE_ARENA_DECK (a creature id a slot, 0 for an empty
		/// one), with the arena info.
		/// </summary>
		public List<int> challenge_arena_deck { get; set; }

		/// <summary>
		/// Every list starts empty, so code that reads a response can use Count and foreach without
		/// a null check, as the guild viewers do. Message and string fields are not created here,
		/// so they stay null until read.
		/// </summary>
		public Response()
		{
			server_notice = new List<ServerNotice>();
			popup_list = new List<PopupInfo>();
			event_dungeon_list = new List<EventDungeon>();
			rewards = new List<Reward>();
			levelup_creature_info = new List<Creature>();
			received_creatures = new List<Creature>();
			hottime_event_list = new List<EventRegion>();
			active_event_regions = new List<EventRegion>();
			pvp_event_list = new List<PvpEvent>();
			achievement_progress = new List<Achievement>();
			quest_progress = new List<Achievement>();
			event_quest_progress = new List<Achievement>();
			guild_quest_progress = new List<Achievement>();
			received_quest_achievement_rewards = new List<int>();
			buy_package_info = new List<AchievePackage>();
			first_purchase_index = new List<int>();
			duel_records = new List<DuelRecord>();
			receive_play_time_rewards = new List<int>();
			shop_items = new List<ShopItem>();
			vip_creature_receive = new List<int>();
			purchase_event_info = new List<PurchaseEvent>();
			event_info = new List<EventInfo>();
			creature_book = new List<uint>();
			mails = new List<Mail>();
			friend_info_list = new List<FriendInfo>();
			guild_log_list = new List<ChatMessage>();
			raid_list = new List<RaidInfo>();
			donator_nickname = new List<string>();
			guild_raid_rank_list = new List<GuildRaidRankInfo>();
			user_raid_rank_list = new List<UserRaidRankInfo>();
			ranking_list = new List<UserInfo>();
			user_rank_list = new List<UserRankInfo>();
			challenge_rank_list = new List<ChallengeArenaRankInfo>();
			creature_book_point_rank_list = new List<CreatureBookPointRankInfo>();
			challenge_tower_info_list = new List<ChallengeTowerInfo>();
			mix_recipe_list = new List<MixRecipeInfo>();
			lucky_ruby_log_list = new List<ChatMessage>();
			creature_list = new List<Creature>();
			item_list = new List<Item>();
			guild_list = new List<GuildInfo>();
			guild_member_list = new List<OneLineUserInfo>();
			received_challenge_wave_rewards = new List<int>();
			challenge_arena_deck = new List<int>();
		}

		/// <summary>
		/// Each overload that creates an instance makes a fresh one first, so its lists start empty
		/// before any fields are added.
		/// </summary>
		public static Response Deserialize(Stream stream)
		{
			Response instance = new Response();
			Deserialize(stream, instance);
			return instance;
		}

		public static Response DeserializeLengthDelimited(Stream stream)
		{
			Response instance = new Response();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		/// <summary>
		/// This overload reads exactly length bytes from the current position, for a body whose
		/// size the caller already knows.
		/// </summary>
		public static Response DeserializeLength(Stream stream, int length)
		{
			Response instance = new Response();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		/// <summary>
		/// The buffer is wrapped in a MemoryStream, so the whole array is taken as one message.
		/// </summary>
		public static Response Deserialize(byte[] buffer)
		{
			Response instance = new Response();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reading into an existing instance adds to its lists and overwrites its other fields. A
		/// Response reused without clearing therefore keeps list elements from the earlier message.
		/// </summary>
		public static Response Deserialize(byte[] buffer, Response instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The stream holds exactly this one message, so it is read up to the stream's end.
		/// </summary>
		public static Response Deserialize(Stream stream, Response instance)
		{
			// The byte count is whatever is left from Position to the end. That needs a stream
			// that supports Length, which the MemoryStream of the byte overloads does.
			return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
		}

		public static Response DeserializeLengthDelimited(Stream stream, Response instance)
		{
			// A varint byte count comes first, and the fields follow; a 300-byte body, for
			// example, starts with 0xAC 0x02.
			int length = (int)ProtocolParser.ReadUInt32(stream);
			return DeserializeLength(stream, length, instance);
		}

		/// <summary>
		/// Keys of fields 1 to 15 fit one byte and are matched directly; higher fields are matched
		/// by number after ReadKey. Repeated fields add one element per key; unknown fields are
		/// skipped.
		/// </summary>
		public static Response DeserializeLength(Stream stream, int length, Response instance)
		{
			// limit is an absolute position, so a message inside a larger stream stops at its own
			// end and the caller can keep reading after it.
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				// A stream that ends before limit gives -1 here, and the read throws.
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				// This switch only sees the first key byte, and every case is below 128, so only
				// fields 1 to 15 can match here. A field 17 key starts with 0x88 and falls
				// through.
				switch (keyByte)
				{
					// Key 8 is field 1 with wire type 0. The varint is read as 64 bits and then
					// cast, so an error_code of -1, sent as ten bytes, comes back as -1.
					case 8:
						instance.error_code = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					// Keys 18, 26 and 34 are fields 2, 3 and 4 with wire type 2: a length prefix
					// and a nested ServerInfo, each replacing any earlier one.
					case 18:
						instance.server_info = ServerInfo.DeserializeLengthDelimited(stream);
						continue;
					case 26:
						instance.chatting_server_info = ServerInfo.DeserializeLengthDelimited(stream);
						continue;
					case 34:
						instance.arena_server_info = ServerInfo.DeserializeLengthDelimited(stream);
						continue;
					// Key 42 is field 5. A repeated message has one key per element, so each
					// occurrence adds one ServerNotice.
					case 42:
						instance.server_notice.Add(ServerNotice.DeserializeLengthDelimited(stream));
						continue;
					case 50:
						instance.option_view = OptionView.DeserializeLengthDelimited(stream);
						continue;
					case 58:
						instance.popup_list.Add(PopupInfo.DeserializeLengthDelimited(stream));
						continue;
					// Keys 66 and 74 are fields 8 and 9, strings read with their length prefix.
					case 66:
						instance.end_popup_more_game_url = ProtocolParser.ReadString(stream);
						continue;
					case 74:
						instance.end_popup_web_view_url = ProtocolParser.ReadString(stream);
						continue;
					case 82:
						instance.my_info = MyInfo.DeserializeLengthDelimited(stream);
						continue;
					case 90:
						instance.new_mark_info = NewMarkInfo.DeserializeLengthDelimited(stream);
						continue;
					case 98:
						instance.contents_control = ContentsControl.DeserializeLengthDelimited(stream);
						continue;
					// Keys 104, 112 and 120 are fields 13 to 15 with wire type 0, the last fields
					// whose keys fit one byte.
					case 104:
						instance.server_gold = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 112:
						instance.server_gem = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 120:
						instance.server_ap = (int)ProtocolParser.ReadUInt64(stream);
						continue;
				}

				// A key byte with its top bit set continues in the next byte. ReadKey takes that
				// first byte back and reads the rest, so 0x88 0x01 becomes 136, which is field 17
				// with wire type 0.
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				switch (key.Field)
				{
					// Field 0 cannot occur in a valid key, so reaching it means the stream is out
					// of step with its fields.
					case 0:
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					// The cases match the field number only. Each one reads with the wire type
					// that Serialize uses for that field.
					case server_bpFieldID:
						instance.server_bp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					// try_raid_info, field 18, is the first two-byte key that carries a message:
					// 18 × 8 + 2 = 146, sent as 0x92 0x01.
					case try_raid_infoFieldID:
						instance.try_raid_info = TryRaidInfo.DeserializeLengthDelimited(stream);
						continue;
					case server_cpFieldID:
						instance.server_cp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case server_crystalFieldID:
						instance.server_crystal = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case server_tokenFieldID:
						instance.server_token = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case server_sweep_ticketFieldID:
						instance.server_sweep_ticket = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case server_advent_pointFieldID:
						instance.server_advent_point = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case dungeon_infoFieldID:
						instance.dungeon_info = DungeonInfo.DeserializeLengthDelimited(stream);
						continue;
					case server_guild_expFieldID:
						instance.server_guild_exp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case event_dungeon_listFieldID:
						// Repeated fields from here on add one element per key and never clear the
						// list.
						instance.event_dungeon_list.Add(EventDungeon.DeserializeLengthDelimited(stream));
						continue;
					case server_guild_goldFieldID:
						instance.server_guild_gold = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case server_guild_pointFieldID:
						instance.server_guild_point = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case server_special_roulette_pointFieldID:
						instance.server_special_roulette_point = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case rewardsFieldID:
						// Each field 30 key adds one Reward, so five rewards arrive as five keys
						// and five length-prefixed blocks.
						instance.rewards.Add(Reward.DeserializeLengthDelimited(stream));
						continue;
					case itemFieldID:
						// The nested Item is read through its own length-delimited reader, which
						// checks that it ends exactly where its prefix says.
						instance.item = Item.DeserializeLengthDelimited(stream);
						continue;
					case upgrade_creatureFieldID:
						// upgrade_creature is a single message, so a second field 33 in the same
						// stream replaces the first.
						instance.upgrade_creature = Creature.DeserializeLengthDelimited(stream);
						continue;
					case commandFieldID:
						instance.command = Command.DeserializeLengthDelimited(stream);
						continue;
					case upgrade_typeFieldID:
						instance.upgrade_type = (UpgradeType)ProtocolParser.ReadUInt64(stream);
						continue;
					case levelup_creature_infoFieldID:
						instance.levelup_creature_info.Add(Creature.DeserializeLengthDelimited(stream));
						continue;
					case received_creaturesFieldID:
						instance.received_creatures.Add(Creature.DeserializeLengthDelimited(stream));
						continue;
					case is_recipe_creatureFieldID:
						instance.is_recipe_creature = ProtocolParser.ReadBool(stream);
						continue;
					case dungeon_gain_user_expFieldID:
						instance.dungeon_gain_user_exp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case dungeon_gain_goldFieldID:
						instance.dungeon_gain_gold = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case dungeon_gain_creature_expFieldID:
						instance.dungeon_gain_creature_exp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case dungeon_gain_crystal_bonusFieldID:
						instance.dungeon_gain_crystal_bonus = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case sweep_dungeon_resultFieldID:
						instance.sweep_dungeon_result = SweepDungeonResult.DeserializeLengthDelimited(stream);
						continue;
					case hottime_event_listFieldID:
						instance.hottime_event_list.Add(EventRegion.DeserializeLengthDelimited(stream));
						continue;
					case active_event_regionsFieldID:
						instance.active_event_regions.Add(EventRegion.DeserializeLengthDelimited(stream));
						continue;
					case pvp_event_listFieldID:
						instance.pvp_event_list.Add(PvpEvent.DeserializeLengthDelimited(stream));
						continue;
					case achievement_progressFieldID:
						instance.achievement_progress.Add(Achievement.DeserializeLengthDelimited(stream));
						continue;
					case quest_progressFieldID:
						instance.quest_progress.Add(Achievement.DeserializeLengthDelimited(stream));
						continue;
					case event_quest_progressFieldID:
						instance.event_quest_progress.Add(Achievement.DeserializeLengthDelimited(stream));
						continue;
					case guild_quest_progressFieldID:
						instance.guild_quest_progress.Add(Achievement.DeserializeLengthDelimited(stream));
						continue;
					case received_quest_achievement_rewardsFieldID:
						// Repeated ints come one per key, not packed, so three values arrive as
						// three key-and-varint pairs.
						instance.received_quest_achievement_rewards.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;
					case buy_package_infoFieldID:
						instance.buy_package_info.Add(AchievePackage.DeserializeLengthDelimited(stream));
						continue;
					case has_purchased_grown_up_packageFieldID:
						instance.has_purchased_grown_up_package = ProtocolParser.ReadBool(stream);
						continue;
					case has_purchased_adventure_packageFieldID:
						instance.has_purchased_adventure_package = ProtocolParser.ReadBool(stream);
						continue;
					case is_first_purchase_eventFieldID:
						instance.is_first_purchase_event = ProtocolParser.ReadBool(stream);
						continue;
					case server_raid_pointFieldID:
						instance.server_raid_point = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case first_purchase_indexFieldID:
						// Duplicates are kept: two keys carrying the same number add that value
						// twice.
						instance.first_purchase_index.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;
					case is_first_gachaFieldID:
						instance.is_first_gacha = ProtocolParser.ReadBool(stream);
						continue;
					case is_first_item_gachaFieldID:
						instance.is_first_item_gacha = ProtocolParser.ReadBool(stream);
						continue;
					case purchase_bonus_percentFieldID:
						instance.purchase_bonus_percent = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case purchase_bonus_end_dateFieldID:
						instance.purchase_bonus_end_date = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case gem_free_gacha_remain_timeFieldID:
						instance.gem_free_gacha_remain_time = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case gem_free_item_gacha_remain_timeFieldID:
						instance.gem_free_item_gacha_remain_time = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case duel_recordsFieldID:
						instance.duel_records.Add(DuelRecord.DeserializeLengthDelimited(stream));
						continue;
					case cp_free_gacha_remain_timeFieldID:
						instance.cp_free_gacha_remain_time = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case play_timeFieldID:
						instance.play_time = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case receive_play_time_rewardsFieldID:
						instance.receive_play_time_rewards.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;
					case shop_itemsFieldID:
						instance.shop_items.Add(ShopItem.DeserializeLengthDelimited(stream));
						continue;
					case vip_purchase_resultFieldID:
						instance.vip_purchase_result = ProtocolParser.ReadBool(stream);
						continue;
					case vip_creature_receiveFieldID:
						instance.vip_creature_receive.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;
					case purchase_txn_idFieldID:
						// This is a string above field 15, so it has a two-byte key, 71 × 8 + 2 =
						// 570, sent as 0xBA 0x04, followed by a length prefix and the text.
						instance.purchase_txn_id = ProtocolParser.ReadString(stream);
						continue;
					case zalo_purchase_txn_idFieldID:
						instance.zalo_purchase_txn_id = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case purchase_event_bannerFieldID:
						instance.purchase_event_banner = PurchaseEventBanner.DeserializeLengthDelimited(stream);
						continue;
					case purchase_event_infoFieldID:
						instance.purchase_event_info.Add(PurchaseEvent.DeserializeLengthDelimited(stream));
						continue;
					case purchase_event_achieve_countFieldID:
						instance.purchase_event_achieve_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case event_infoFieldID:
						instance.event_info.Add(EventInfo.DeserializeLengthDelimited(stream));
						continue;
					case event_achieve_countFieldID:
						instance.event_achieve_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case remain_event_end_dateFieldID:
						instance.remain_event_end_date = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case remain_purchase_end_dateFieldID:
						instance.remain_purchase_end_date = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case creature_bookFieldID:
						instance.creature_book.Add(ProtocolParser.ReadUInt32(stream));
						continue;
					case creature_book_pointFieldID:
						instance.creature_book_point = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case mailsFieldID:
						instance.mails.Add(Mail.DeserializeLengthDelimited(stream));
						continue;
					case friend_info_listFieldID:
						instance.friend_info_list.Add(FriendInfo.DeserializeLengthDelimited(stream));
						continue;
					case recommend_friend_request_countFieldID:
						instance.recommend_friend_request_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case remain_timeFieldID:
						instance.remain_time = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case user_infoFieldID:
						instance.user_info = UserInfo.DeserializeLengthDelimited(stream);
						continue;
					case guest_infoFieldID:
						instance.guest_info = Guest.DeserializeLengthDelimited(stream);
						continue;
					case guest_serialFieldID:
						instance.guest_serial = ProtocolParser.ReadString(stream);
						continue;
					case my_guild_infoFieldID:
						// my_guild_info is a single GuildInfo, while guild_list further down
						// repeats the same type once per key.
						instance.my_guild_info = GuildInfo.DeserializeLengthDelimited(stream);
						continue;
					case guild_log_listFieldID:
						instance.guild_log_list.Add(ChatMessage.DeserializeLengthDelimited(stream));
						continue;
					case raid_listFieldID:
						instance.raid_list.Add(RaidInfo.DeserializeLengthDelimited(stream));
						continue;
					case raid_recordFieldID:
						instance.raid_record = RaidInfo.DeserializeLengthDelimited(stream);
						continue;
					case raid_damageFieldID:
						instance.raid_damage = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case donation_countFieldID:
						instance.donation_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case donator_nicknameFieldID:
						// Each nickname string is added as it is read, so empty names and
						// duplicates are kept.
						instance.donator_nickname.Add(ProtocolParser.ReadString(stream));
						continue;
					case guild_raid_rank_listFieldID:
						instance.guild_raid_rank_list.Add(GuildRaidRankInfo.DeserializeLengthDelimited(stream));
						continue;
					case user_raid_rank_listFieldID:
						instance.user_raid_rank_list.Add(UserRaidRankInfo.DeserializeLengthDelimited(stream));
						continue;
					case my_rankingFieldID:
						instance.my_ranking = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case top100_my_rankingFieldID:
						instance.top100_my_ranking = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case ranking_listFieldID:
						instance.ranking_list.Add(UserInfo.DeserializeLengthDelimited(stream));
						continue;
					case user_rank_listFieldID:
						instance.user_rank_list.Add(UserRankInfo.DeserializeLengthDelimited(stream));
						continue;
					case challenge_rank_listFieldID:
						instance.challenge_rank_list.Add(ChallengeArenaRankInfo.DeserializeLengthDelimited(stream));
						continue;
					case creature_book_point_rank_listFieldID:
						instance.creature_book_point_rank_list.Add(CreatureBookPointRankInfo.DeserializeLengthDelimited(stream));
						continue;
					case challenge_tower_info_listFieldID:
						instance.challenge_tower_info_list.Add(ChallengeTowerInfo.DeserializeLengthDelimited(stream));
						continue;
					case challenge_tower_progress_indexFieldID:
						instance.challenge_tower_progress_index = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case challenge_tower_enter_countFieldID:
						instance.challenge_tower_enter_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case challenge_tower_enter_count_buy_countFieldID:
						instance.challenge_tower_enter_count_buy_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case challenge_tower_sweep_countFieldID:
						instance.challenge_tower_sweep_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case challenge_tower_reward_reset_timeFieldID:
						instance.challenge_tower_reward_reset_time = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case challenge_tower_reward_idFieldID:
						instance.challenge_tower_reward_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case challenge_tower_frined_countFieldID:
						instance.challenge_tower_frined_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case mix_recipe_listFieldID:
						instance.mix_recipe_list.Add(MixRecipeInfo.DeserializeLengthDelimited(stream));
						continue;
					case pvp_questFieldID:
						instance.pvp_quest = PvpQuest.DeserializeLengthDelimited(stream);
						continue;
					case duel_snapshotFieldID:
						instance.duel_snapshot = DuelSnapshot.DeserializeLengthDelimited(stream);
						continue;
					case duel_resultFieldID:
						instance.duel_result = DuelResult.DeserializeLengthDelimited(stream);
						continue;
					case connected_opponentFieldID:
						instance.connected_opponent = ProtocolParser.ReadBool(stream);
						continue;
					case is_pvp_hp_revisionFieldID:
						instance.is_pvp_hp_revision = ProtocolParser.ReadBool(stream);
						continue;
					case hp_revision_dataFieldID:
						instance.hp_revision_data = SyncCheck.DeserializeLengthDelimited(stream);
						continue;
					case macro_chat_noFieldID:
						instance.macro_chat_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case replay_dataFieldID:
						// ReadBytes takes a length prefix and then that many raw bytes.
						instance.replay_data = ProtocolParser.ReadBytes(stream);
						continue;
					case roulette_reward_noFieldID:
						instance.roulette_reward_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case special_roulette_indexFieldID:
						instance.special_roulette_index = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case special_roulette_reward_noFieldID:
						instance.special_roulette_reward_no = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case special_roulette_start_dateFieldID:
						instance.special_roulette_start_date = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case special_roulette_end_dateFieldID:
						instance.special_roulette_end_date = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case special_roulette_remain_timeFieldID:
						instance.special_roulette_remain_time = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case free_special_rouletteFieldID:
						instance.free_special_roulette = ProtocolParser.ReadBool(stream);
						continue;
					case last_buy_indexFieldID:
						instance.last_buy_index = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case lucky_ruby_start_timeFieldID:
						instance.lucky_ruby_start_time = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case lucky_ruby_end_timeFieldID:
						instance.lucky_ruby_end_time = (long)ProtocolParser.ReadUInt64(stream);
						continue;
					case lucky_ruby_log_listFieldID:
						instance.lucky_ruby_log_list.Add(ChatMessage.DeserializeLengthDelimited(stream));
						continue;
					case creature_listFieldID:
						// creature_list and item_list grow by one message per key, so a long
						// inventory arrives as many small length-prefixed blocks, in the order
						// they were sent.
						instance.creature_list.Add(Creature.DeserializeLengthDelimited(stream));
						continue;
					case item_listFieldID:
						instance.item_list.Add(Item.DeserializeLengthDelimited(stream));
						continue;
					// guild_list is field 16 with wire type 2, so its key is 16 × 8 + 2 = 130,
					// sent as 0x82 0x01. It is handled here like any other two-byte key.
					case guild_listFieldID:
						instance.guild_list.Add(GuildInfo.DeserializeLengthDelimited(stream));
						continue;
					case guild_member_listFieldID:
						// Each member arrives as one OneLineUserInfo, and GuildMemberListViewer
						// turns them into rows in this order.
						instance.guild_member_list.Add(OneLineUserInfo.DeserializeLengthDelimited(stream));
						continue;
					case received_challenge_wave_rewardsFieldID:
						// Wave reward numbers come one per key, and the list keeps them in the
						// order the server sends them.
						instance.received_challenge_wave_rewards.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;
					case challenge_arena_deckFieldID:
						// Slots are added in arrival order, one per key. A 0 for an empty slot is
						// added like any other value, so the positions stay aligned.
						instance.challenge_arena_deck.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;

					// Unknown fields, field 32 among them, are skipped by their wire type, so an
					// answer that carries fields this class lacks still decodes.
					default:
						ProtocolParser.SkipKey(stream, key);
						continue;
				}
			}
			// If the last field ran past limit, the position overshoots it, and this is reported
			// instead of returning a message built partly from the next message's bytes.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Numbers and flags are always written; a null string, bytes or message is left out, and
		/// each list element gets its own key.
		/// </summary>
		public static void Serialize(Stream stream, Response instance)
		{
			// error_code is always written, even when it is 0, so a serialized Response is never
			// empty.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.error_code);
			// A null message is left out entirely; a present one is written as key 18 followed by
			// a length-prefixed ServerInfo.
			if (instance.server_info != null)
			{
				// ServerInfo's own length-delimited write prefixes the nested bytes with their
				// count, matching the read side.
				stream.WriteByte(18);
				ServerInfo.SerializeLengthDelimited(stream, instance.server_info);
			}
			if (instance.chatting_server_info != null)
			{
				stream.WriteByte(26);
				ServerInfo.SerializeLengthDelimited(stream, instance.chatting_server_info);
			}
			if (instance.arena_server_info != null)
			{
				stream.WriteByte(34);
				ServerInfo.SerializeLengthDelimited(stream, instance.arena_server_info);
			}
			// Each element gets its own key 42, and an empty list writes nothing.
			if (instance.server_notice != null)
			{
				foreach (ServerNotice item in instance.server_notice)
				{
					stream.WriteByte(42);
					ServerNotice.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.option_view != null)
			{
				stream.WriteByte(50);
				OptionView.SerializeLengthDelimited(stream, instance.option_view);
			}
			if (instance.popup_list != null)
			{
				foreach (PopupInfo item in instance.popup_list)
				{
					stream.WriteByte(58);
					PopupInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.end_popup_more_game_url != null)
			{
				stream.WriteByte(66);
				// A string goes out as a length prefix and its bytes, but only when it is not
				// null; an empty string is still written.
				ProtocolParser.WriteString(stream, instance.end_popup_more_game_url);
			}
			if (instance.end_popup_web_view_url != null)
			{
				stream.WriteByte(74);
				ProtocolParser.WriteString(stream, instance.end_popup_web_view_url);
			}
			if (instance.my_info != null)
			{
				stream.WriteByte(82);
				MyInfo.SerializeLengthDelimited(stream, instance.my_info);
			}
			if (instance.new_mark_info != null)
			{
				stream.WriteByte(90);
				NewMarkInfo.SerializeLengthDelimited(stream, instance.new_mark_info);
			}
			if (instance.contents_control != null)
			{
				stream.WriteByte(98);
				ContentsControl.SerializeLengthDelimited(stream, instance.contents_control);
			}
			// Keys up to field 15 are written as literal single bytes.
			stream.WriteByte(104);
			// Because of the cast to ulong, a negative number goes out as a ten-byte varint: -1
			// becomes nine 0xFF bytes followed by 0x01.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_gold);
			stream.WriteByte(112);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_gem);
			stream.WriteByte(120);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_ap);
			// From field 17 on, the key is built with WriteKey, which encodes the number and wire
			// type as a varint; for server_bp this gives 0x88 0x01.
			ProtocolParser.WriteKey(stream, new Key(server_bpFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_bp);
			if (instance.try_raid_info != null)
			{
				// Nested messages get wire type 2, so a reader knows that a length prefix follows.
				ProtocolParser.WriteKey(stream, new Key(try_raid_infoFieldID, Wire.LengthDelimited));
				TryRaidInfo.SerializeLengthDelimited(stream, instance.try_raid_info);
			}
			ProtocolParser.WriteKey(stream, new Key(server_cpFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_cp);
			ProtocolParser.WriteKey(stream, new Key(server_crystalFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_crystal);
			ProtocolParser.WriteKey(stream, new Key(server_tokenFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_token);
			ProtocolParser.WriteKey(stream, new Key(server_sweep_ticketFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_sweep_ticket);
			ProtocolParser.WriteKey(stream, new Key(server_advent_pointFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_advent_point);
			if (instance.dungeon_info != null)
			{
				ProtocolParser.WriteKey(stream, new Key(dungeon_infoFieldID, Wire.LengthDelimited));
				DungeonInfo.SerializeLengthDelimited(stream, instance.dungeon_info);
			}
			ProtocolParser.WriteKey(stream, new Key(server_guild_expFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_guild_exp);
			if (instance.event_dungeon_list != null)
			{
				foreach (EventDungeon item in instance.event_dungeon_list)
				{
					// The key is written again for every element, because each repeated element
					// needs its own key.
					ProtocolParser.WriteKey(stream, new Key(event_dungeon_listFieldID, Wire.LengthDelimited));
					EventDungeon.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(server_guild_goldFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_guild_gold);
			ProtocolParser.WriteKey(stream, new Key(server_guild_pointFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_guild_point);
			ProtocolParser.WriteKey(stream, new Key(server_special_roulette_pointFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_special_roulette_point);
			if (instance.rewards != null)
			{
				foreach (Reward item in instance.rewards)
				{
					ProtocolParser.WriteKey(stream, new Key(rewardsFieldID, Wire.LengthDelimited));
					Reward.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.item != null)
			{
				ProtocolParser.WriteKey(stream, new Key(itemFieldID, Wire.LengthDelimited));
				// A present item is nested as key 31, sent as the two bytes 0xFA 0x01, followed by
				// its length-delimited body.
				Item.SerializeLengthDelimited(stream, instance.item);
			}
			if (instance.upgrade_creature != null)
			{
				ProtocolParser.WriteKey(stream, new Key(upgrade_creatureFieldID, Wire.LengthDelimited));
				Creature.SerializeLengthDelimited(stream, instance.upgrade_creature);
			}
			if (instance.command != null)
			{
				ProtocolParser.WriteKey(stream, new Key(commandFieldID, Wire.LengthDelimited));
				Command.SerializeLengthDelimited(stream, instance.command);
			}
			// This field is always written, so a response built without an upgrade sends
			// upgrade_type 0.
			ProtocolParser.WriteKey(stream, new Key(upgrade_typeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.upgrade_type);
			if (instance.levelup_creature_info != null)
			{
				foreach (Creature item in instance.levelup_creature_info)
				{
					ProtocolParser.WriteKey(stream, new Key(levelup_creature_infoFieldID, Wire.LengthDelimited));
					Creature.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.received_creatures != null)
			{
				foreach (Creature item in instance.received_creatures)
				{
					ProtocolParser.WriteKey(stream, new Key(received_creaturesFieldID, Wire.LengthDelimited));
					Creature.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(is_recipe_creatureFieldID, Wire.Varint));
			// Flags are written even when false, each as a key and one varint byte.
			ProtocolParser.WriteBool(stream, instance.is_recipe_creature);
			ProtocolParser.WriteKey(stream, new Key(dungeon_gain_user_expFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_gain_user_exp);
			ProtocolParser.WriteKey(stream, new Key(dungeon_gain_goldFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_gain_gold);
			ProtocolParser.WriteKey(stream, new Key(dungeon_gain_creature_expFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_gain_creature_exp);
			ProtocolParser.WriteKey(stream, new Key(dungeon_gain_crystal_bonusFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.dungeon_gain_crystal_bonus);
			if (instance.sweep_dungeon_result != null)
			{
				ProtocolParser.WriteKey(stream, new Key(sweep_dungeon_resultFieldID, Wire.LengthDelimited));
				SweepDungeonResult.SerializeLengthDelimited(stream, instance.sweep_dungeon_result);
			}
			if (instance.hottime_event_list != null)
			{
				foreach (EventRegion item in instance.hottime_event_list)
				{
					ProtocolParser.WriteKey(stream, new Key(hottime_event_listFieldID, Wire.LengthDelimited));
					EventRegion.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.active_event_regions != null)
			{
				foreach (EventRegion item in instance.active_event_regions)
				{
					ProtocolParser.WriteKey(stream, new Key(active_event_regionsFieldID, Wire.LengthDelimited));
					EventRegion.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.pvp_event_list != null)
			{
				foreach (PvpEvent item in instance.pvp_event_list)
				{
					ProtocolParser.WriteKey(stream, new Key(pvp_event_listFieldID, Wire.LengthDelimited));
					PvpEvent.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.achievement_progress != null)
			{
				foreach (Achievement item in instance.achievement_progress)
				{
					ProtocolParser.WriteKey(stream, new Key(achievement_progressFieldID, Wire.LengthDelimited));
					Achievement.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.quest_progress != null)
			{
				foreach (Achievement item in instance.quest_progress)
				{
					ProtocolParser.WriteKey(stream, new Key(quest_progressFieldID, Wire.LengthDelimited));
					Achievement.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.event_quest_progress != null)
			{
				foreach (Achievement item in instance.event_quest_progress)
				{
					ProtocolParser.WriteKey(stream, new Key(event_quest_progressFieldID, Wire.LengthDelimited));
					Achievement.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.guild_quest_progress != null)
			{
				foreach (Achievement item in instance.guild_quest_progress)
				{
					ProtocolParser.WriteKey(stream, new Key(guild_quest_progressFieldID, Wire.LengthDelimited));
					Achievement.SerializeLengthDelimited(stream, item);
				}
			}
			// Repeated ints are written unpacked, with a key before each element, matching the
			// one-per-key read above.
			if (instance.received_quest_achievement_rewards != null)
			{
				foreach (int item in instance.received_quest_achievement_rewards)
				{
					ProtocolParser.WriteKey(stream, new Key(received_quest_achievement_rewardsFieldID, Wire.Varint));
					ProtocolParser.WriteUInt64(stream, (ulong)item);
				}
			}
			if (instance.buy_package_info != null)
			{
				foreach (AchievePackage item in instance.buy_package_info)
				{
					ProtocolParser.WriteKey(stream, new Key(buy_package_infoFieldID, Wire.LengthDelimited));
					AchievePackage.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(has_purchased_grown_up_packageFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.has_purchased_grown_up_package);
			ProtocolParser.WriteKey(stream, new Key(has_purchased_adventure_packageFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.has_purchased_adventure_package);
			ProtocolParser.WriteKey(stream, new Key(is_first_purchase_eventFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.is_first_purchase_event);
			ProtocolParser.WriteKey(stream, new Key(server_raid_pointFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.server_raid_point);
			if (instance.first_purchase_index != null)
			{
				foreach (int item in instance.first_purchase_index)
				{
					ProtocolParser.WriteKey(stream, new Key(first_purchase_indexFieldID, Wire.Varint));
					ProtocolParser.WriteUInt64(stream, (ulong)item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(is_first_gachaFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.is_first_gacha);
			ProtocolParser.WriteKey(stream, new Key(is_first_item_gachaFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.is_first_item_gacha);
			ProtocolParser.WriteKey(stream, new Key(purchase_bonus_percentFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.purchase_bonus_percent);
			ProtocolParser.WriteKey(stream, new Key(purchase_bonus_end_dateFieldID, Wire.Varint));
			// The ulong cast keeps all 64 bits of the long, and the read side casts back with
			// (long), so any value survives a round trip.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.purchase_bonus_end_date);
			ProtocolParser.WriteKey(stream, new Key(gem_free_gacha_remain_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.gem_free_gacha_remain_time);
			ProtocolParser.WriteKey(stream, new Key(gem_free_item_gacha_remain_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.gem_free_item_gacha_remain_time);
			if (instance.duel_records != null)
			{
				foreach (DuelRecord item in instance.duel_records)
				{
					ProtocolParser.WriteKey(stream, new Key(duel_recordsFieldID, Wire.LengthDelimited));
					DuelRecord.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(cp_free_gacha_remain_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.cp_free_gacha_remain_time);
			ProtocolParser.WriteKey(stream, new Key(play_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.play_time);
			if (instance.receive_play_time_rewards != null)
			{
				foreach (int item in instance.receive_play_time_rewards)
				{
					ProtocolParser.WriteKey(stream, new Key(receive_play_time_rewardsFieldID, Wire.Varint));
					ProtocolParser.WriteUInt64(stream, (ulong)item);
				}
			}
			if (instance.shop_items != null)
			{
				foreach (ShopItem item in instance.shop_items)
				{
					ProtocolParser.WriteKey(stream, new Key(shop_itemsFieldID, Wire.LengthDelimited));
					ShopItem.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(vip_purchase_resultFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.vip_purchase_result);
			if (instance.vip_creature_receive != null)
			{
				foreach (int item in instance.vip_creature_receive)
				{
					ProtocolParser.WriteKey(stream, new Key(vip_creature_receiveFieldID, Wire.Varint));
					ProtocolParser.WriteUInt64(stream, (ulong)item);
				}
			}
			if (instance.purchase_txn_id != null)
			{
				ProtocolParser.WriteKey(stream, new Key(purchase_txn_idFieldID, Wire.LengthDelimited));
				// This field is left out when null, so reading the output back gives null again
				// rather than an empty string.
				ProtocolParser.WriteString(stream, instance.purchase_txn_id);
			}
			ProtocolParser.WriteKey(stream, new Key(zalo_purchase_txn_idFieldID, Wire.Varint));
			// zalo_purchase_txn_id is always written, as 0 when it is unset.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.zalo_purchase_txn_id);
			if (instance.purchase_event_banner != null)
			{
				ProtocolParser.WriteKey(stream, new Key(purchase_event_bannerFieldID, Wire.LengthDelimited));
				PurchaseEventBanner.SerializeLengthDelimited(stream, instance.purchase_event_banner);
			}
			if (instance.purchase_event_info != null)
			{
				foreach (PurchaseEvent item in instance.purchase_event_info)
				{
					ProtocolParser.WriteKey(stream, new Key(purchase_event_infoFieldID, Wire.LengthDelimited));
					PurchaseEvent.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(purchase_event_achieve_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.purchase_event_achieve_count);
			if (instance.event_info != null)
			{
				foreach (EventInfo item in instance.event_info)
				{
					ProtocolParser.WriteKey(stream, new Key(event_infoFieldID, Wire.LengthDelimited));
					EventInfo.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(event_achieve_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.event_achieve_count);
			ProtocolParser.WriteKey(stream, new Key(remain_event_end_dateFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_event_end_date);
			ProtocolParser.WriteKey(stream, new Key(remain_purchase_end_dateFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_purchase_end_date);
			// Book entries use WriteUInt32, matching the ReadUInt32 on the read side.
			if (instance.creature_book != null)
			{
				foreach (uint item in instance.creature_book)
				{
					ProtocolParser.WriteKey(stream, new Key(creature_bookFieldID, Wire.Varint));
					ProtocolParser.WriteUInt32(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(creature_book_pointFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_book_point);
			if (instance.mails != null)
			{
				foreach (Mail item in instance.mails)
				{
					ProtocolParser.WriteKey(stream, new Key(mailsFieldID, Wire.LengthDelimited));
					Mail.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.friend_info_list != null)
			{
				foreach (FriendInfo item in instance.friend_info_list)
				{
					ProtocolParser.WriteKey(stream, new Key(friend_info_listFieldID, Wire.LengthDelimited));
					FriendInfo.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(recommend_friend_request_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.recommend_friend_request_count);
			ProtocolParser.WriteKey(stream, new Key(remain_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_time);
			if (instance.user_info != null)
			{
				ProtocolParser.WriteKey(stream, new Key(user_infoFieldID, Wire.LengthDelimited));
				UserInfo.SerializeLengthDelimited(stream, instance.user_info);
			}
			if (instance.guest_info != null)
			{
				ProtocolParser.WriteKey(stream, new Key(guest_infoFieldID, Wire.LengthDelimited));
				Guest.SerializeLengthDelimited(stream, instance.guest_info);
			}
			if (instance.guest_serial != null)
			{
				ProtocolParser.WriteKey(stream, new Key(guest_serialFieldID, Wire.LengthDelimited));
				ProtocolParser.WriteString(stream, instance.guest_serial);
			}
			if (instance.my_guild_info != null)
			{
				ProtocolParser.WriteKey(stream, new Key(my_guild_infoFieldID, Wire.LengthDelimited));
				GuildInfo.SerializeLengthDelimited(stream, instance.my_guild_info);
			}
			if (instance.guild_log_list != null)
			{
				foreach (ChatMessage item in instance.guild_log_list)
				{
					ProtocolParser.WriteKey(stream, new Key(guild_log_listFieldID, Wire.LengthDelimited));
					ChatMessage.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.raid_list != null)
			{
				foreach (RaidInfo item in instance.raid_list)
				{
					ProtocolParser.WriteKey(stream, new Key(raid_listFieldID, Wire.LengthDelimited));
					RaidInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.raid_record != null)
			{
				ProtocolParser.WriteKey(stream, new Key(raid_recordFieldID, Wire.LengthDelimited));
				RaidInfo.SerializeLengthDelimited(stream, instance.raid_record);
			}
			ProtocolParser.WriteKey(stream, new Key(raid_damageFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_damage);
			ProtocolParser.WriteKey(stream, new Key(donation_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.donation_count);
			if (instance.donator_nickname != null)
			{
				foreach (string item in instance.donator_nickname)
				{
					ProtocolParser.WriteKey(stream, new Key(donator_nicknameFieldID, Wire.LengthDelimited));
					ProtocolParser.WriteString(stream, item);
				}
			}
			if (instance.guild_raid_rank_list != null)
			{
				foreach (GuildRaidRankInfo item in instance.guild_raid_rank_list)
				{
					ProtocolParser.WriteKey(stream, new Key(guild_raid_rank_listFieldID, Wire.LengthDelimited));
					GuildRaidRankInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.user_raid_rank_list != null)
			{
				foreach (UserRaidRankInfo item in instance.user_raid_rank_list)
				{
					ProtocolParser.WriteKey(stream, new Key(user_raid_rank_listFieldID, Wire.LengthDelimited));
					UserRaidRankInfo.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(my_rankingFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.my_ranking);
			ProtocolParser.WriteKey(stream, new Key(top100_my_rankingFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.top100_my_ranking);
			if (instance.ranking_list != null)
			{
				foreach (UserInfo item in instance.ranking_list)
				{
					ProtocolParser.WriteKey(stream, new Key(ranking_listFieldID, Wire.LengthDelimited));
					UserInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.user_rank_list != null)
			{
				foreach (UserRankInfo item in instance.user_rank_list)
				{
					ProtocolParser.WriteKey(stream, new Key(user_rank_listFieldID, Wire.LengthDelimited));
					UserRankInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.challenge_rank_list != null)
			{
				foreach (ChallengeArenaRankInfo item in instance.challenge_rank_list)
				{
					ProtocolParser.WriteKey(stream, new Key(challenge_rank_listFieldID, Wire.LengthDelimited));
					ChallengeArenaRankInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.creature_book_point_rank_list != null)
			{
				foreach (CreatureBookPointRankInfo item in instance.creature_book_point_rank_list)
				{
					ProtocolParser.WriteKey(stream, new Key(creature_book_point_rank_listFieldID, Wire.LengthDelimited));
					CreatureBookPointRankInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.challenge_tower_info_list != null)
			{
				foreach (ChallengeTowerInfo item in instance.challenge_tower_info_list)
				{
					ProtocolParser.WriteKey(stream, new Key(challenge_tower_info_listFieldID, Wire.LengthDelimited));
					ChallengeTowerInfo.SerializeLengthDelimited(stream, item);
				}
			}
			ProtocolParser.WriteKey(stream, new Key(challenge_tower_progress_indexFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_progress_index);
			ProtocolParser.WriteKey(stream, new Key(challenge_tower_enter_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_enter_count);
			ProtocolParser.WriteKey(stream, new Key(challenge_tower_enter_count_buy_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_enter_count_buy_count);
			ProtocolParser.WriteKey(stream, new Key(challenge_tower_sweep_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_sweep_count);
			ProtocolParser.WriteKey(stream, new Key(challenge_tower_reward_reset_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_reward_reset_time);
			ProtocolParser.WriteKey(stream, new Key(challenge_tower_reward_idFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_reward_id);
			ProtocolParser.WriteKey(stream, new Key(challenge_tower_frined_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_frined_count);
			if (instance.mix_recipe_list != null)
			{
				foreach (MixRecipeInfo item in instance.mix_recipe_list)
				{
					ProtocolParser.WriteKey(stream, new Key(mix_recipe_listFieldID, Wire.LengthDelimited));
					MixRecipeInfo.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.pvp_quest != null)
			{
				ProtocolParser.WriteKey(stream, new Key(pvp_questFieldID, Wire.LengthDelimited));
				PvpQuest.SerializeLengthDelimited(stream, instance.pvp_quest);
			}
			if (instance.duel_snapshot != null)
			{
				ProtocolParser.WriteKey(stream, new Key(duel_snapshotFieldID, Wire.LengthDelimited));
				DuelSnapshot.SerializeLengthDelimited(stream, instance.duel_snapshot);
			}
			if (instance.duel_result != null)
			{
				ProtocolParser.WriteKey(stream, new Key(duel_resultFieldID, Wire.LengthDelimited));
				DuelResult.SerializeLengthDelimited(stream, instance.duel_result);
			}
			ProtocolParser.WriteKey(stream, new Key(connected_opponentFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.connected_opponent);
			ProtocolParser.WriteKey(stream, new Key(is_pvp_hp_revisionFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.is_pvp_hp_revision);
			if (instance.hp_revision_data != null)
			{
				ProtocolParser.WriteKey(stream, new Key(hp_revision_dataFieldID, Wire.LengthDelimited));
				SyncCheck.SerializeLengthDelimited(stream, instance.hp_revision_data);
			}
			ProtocolParser.WriteKey(stream, new Key(macro_chat_noFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.macro_chat_no);
			// Bytes are written with a length prefix only when not null; an empty array still
			// produces a key and a zero length.
			if (instance.replay_data != null)
			{
				ProtocolParser.WriteKey(stream, new Key(replay_dataFieldID, Wire.LengthDelimited));
				ProtocolParser.WriteBytes(stream, instance.replay_data);
			}
			ProtocolParser.WriteKey(stream, new Key(roulette_reward_noFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.roulette_reward_no);
			ProtocolParser.WriteKey(stream, new Key(special_roulette_indexFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.special_roulette_index);
			ProtocolParser.WriteKey(stream, new Key(special_roulette_reward_noFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.special_roulette_reward_no);
			ProtocolParser.WriteKey(stream, new Key(special_roulette_start_dateFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.special_roulette_start_date);
			ProtocolParser.WriteKey(stream, new Key(special_roulette_end_dateFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.special_roulette_end_date);
			ProtocolParser.WriteKey(stream, new Key(special_roulette_remain_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.special_roulette_remain_time);
			ProtocolParser.WriteKey(stream, new Key(free_special_rouletteFieldID, Wire.Varint));
			ProtocolParser.WriteBool(stream, instance.free_special_roulette);
			ProtocolParser.WriteKey(stream, new Key(last_buy_indexFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.last_buy_index);
			ProtocolParser.WriteKey(stream, new Key(lucky_ruby_start_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.lucky_ruby_start_time);
			ProtocolParser.WriteKey(stream, new Key(lucky_ruby_end_timeFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.lucky_ruby_end_time);
			if (instance.lucky_ruby_log_list != null)
			{
				foreach (ChatMessage item in instance.lucky_ruby_log_list)
				{
					ProtocolParser.WriteKey(stream, new Key(lucky_ruby_log_listFieldID, Wire.LengthDelimited));
					ChatMessage.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.creature_list != null)
			{
				foreach (Creature item in instance.creature_list)
				{
					ProtocolParser.WriteKey(stream, new Key(creature_listFieldID, Wire.LengthDelimited));
					Creature.SerializeLengthDelimited(stream, item);
				}
			}
			if (instance.item_list != null)
			{
				foreach (Item item in instance.item_list)
				{
					ProtocolParser.WriteKey(stream, new Key(item_listFieldID, Wire.LengthDelimited));
					// item_list is written with one key per Item, and an empty list writes no
					// bytes at all.
					Item.SerializeLengthDelimited(stream, item);
				}
			}
			// The ?? gives an empty list for null, so a null list writes nothing, the same result
			// as the null checks above.
			foreach (GuildInfo item in instance.guild_list ?? new List<GuildInfo>())
			{
				// Field 16 is written after field 133 here, because the output follows declaration
				// order, not field number. DeserializeLength accepts this because it switches on
				// each key as it comes.
				ProtocolParser.WriteKey(stream, new Key(guild_listFieldID, Wire.LengthDelimited));
				GuildInfo.SerializeLengthDelimited(stream, item);
			}
			foreach (OneLineUserInfo item in instance.guild_member_list ?? new List<OneLineUserInfo>())
			{
				ProtocolParser.WriteKey(stream, new Key(guild_member_listFieldID, Wire.LengthDelimited));
				OneLineUserInfo.SerializeLengthDelimited(stream, item);
			}
			foreach (int item in instance.received_challenge_wave_rewards ?? new List<int>())
			{
				ProtocolParser.WriteKey(stream, new Key(received_challenge_wave_rewardsFieldID, Wire.Varint));
				// Wave rewards go out unpacked, with the two-byte key 135 before each number, as
				// the read side expects.
				ProtocolParser.WriteUInt64(stream, (ulong)item);
			}
			// Every slot, including a 0 for an empty one, gets its own key, so the deck keeps its
			// length through a round trip.
			foreach (int item in instance.challenge_arena_deck ?? new List<int>())
			{
				ProtocolParser.WriteKey(stream, new Key(challenge_arena_deckFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)item);
			}
		}

		/// <summary>
		/// The message is written into a MemoryStream, and the bytes are copied out with ToArray
		/// before the stream is disposed.
		/// </summary>
		public static byte[] SerializeToBytes(Response instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// The body is serialized in full first, so its length can lead it as a varint, the form
		/// that DeserializeLengthDelimited reads back.
		/// </summary>
		public static void SerializeLengthDelimited(Stream stream, Response instance)
		{
			byte[] bytes = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
