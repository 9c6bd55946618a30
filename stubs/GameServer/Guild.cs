// Stand-in for the game's servers: one guild as the game server keeps it (members, settings, chat lines the server writes, activity logs, raids).
using System;
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public class Guild
    {
        /// <summary>
        /// Key creatures to donate before a raid boss is summoned (the client counts the same 5).
        /// </summary>
        public const int RaidDonationsToSummon = 5;

        public readonly int id;
        public string name;
        public int mark = 1;
        public int level = 1;
        public int exp;
        public long gold;
        public bool autoJoining = true;
        public int rankCondition;
        public int ladderScoreCondition;
        public readonly Dictionary<int, GuildMemberLevel> members = new Dictionary<int, GuildMemberLevel>();
        /// <summary>
        /// The two equipped abilities (512_GuildAbility no; 0: none), and the level of each ability
        /// learned.
        /// </summary>
        public readonly List<int> abilitySlot = new List<int> { 0, 0 };
        public readonly Dictionary<int, int> abilityLevels = new Dictionary<int, int>();
        /// <summary>
        /// The guild chat lines the server writes (support requests, join requests, shared replays).
        /// </summary>
        public readonly List<Response.ChatMessage> chat = new List<Response.ChatMessage>();
        /// <summary>
        /// Activity logs by LogRemainType, newest first.
        /// </summary>
        public readonly Dictionary<LogRemainType, List<Response.ChatMessage>> logs = new Dictionary<LogRemainType, List<Response.ChatMessage>>();
        public readonly List<Raid> raids = new List<Raid>();
        /// <summary>
        /// Raid damage of the guild's members by week (Raid.Week).
        /// </summary>
        public readonly Dictionary<int, long> raidDamageByWeek = new Dictionary<int, long>();

        readonly Dictionary<long, DateTime> _writtenTimes = new Dictionary<long, DateTime>();
        long _nextChatId = 1;

        public Guild(int id, string name, Account master)
        {
            this.id = id;
            this.name = name;
            members[master.userId] = GuildMemberLevel.Master;
            foreach (TableRow row in TableFile.Get("510_RaidList").rows)
                raids.Add(new Raid(this, row.no));
        }

        public int masterUserId
        {
            get
            {
                foreach (KeyValuePair<int, GuildMemberLevel> member in members)
                    if (member.Value == GuildMemberLevel.Master) return member.Key;
                return 0;
            }
        }

        public Response.GuildInfo Info(string masterName)
        {
            var info = new Response.GuildInfo();
            info.guild_id = id;
            info.guild_name = name;
            info.mark = mark;
            info.level = level;
            info.member_count = members.Count;
            info.master_name = masterName;
            info.auto_joining = autoJoining;
            info.rank_condition = rankCondition;
            info.ladder_score_condition = ladderScoreCondition;
            info.ability_slot = abilitySlot;
            info.ability_index = new List<int>(abilityLevels.Keys);
            info.ability_level = new List<int>(abilityLevels.Values);
            return info;
        }

        /// <summary>
        /// A new line with the next chat id; parsingString holds the values the message parser
        /// (181_MessageParser) puts in, tab-separated.
        /// </summary>
        public Response.ChatMessage NewLine(Account writer, MessageParsingType parsingType, string parsingString)
        {
            var line = new Response.ChatMessage();
            line.chat_id = _nextChatId++;
            line.parsing_type = (int)parsingType;
            line.parsing_string = parsingString;
            if (writer != null)
            {
                line.writer_id = writer.userId;
                line.writer_name = writer.nickname;
                line.guild_member_level = (int)members[writer.userId];
                line.leader_creature_data_id = writer.leaderCreatureDataId;
            }
            _writtenTimes[line.chat_id] = DateTime.UtcNow;
            return line;
        }

        public void Log(LogRemainType type, MessageParsingType parsingType, string parsingString)
        {
            if (!logs.ContainsKey(type)) logs[type] = new List<Response.ChatMessage>();
            logs[type].Insert(0, NewLine(null, parsingType, parsingString));
        }

        /// <summary>
        /// The lines as the client takes them: written_time is how many seconds ago (the chat) or
        /// the Unix time of writing (the activity logs).
        /// </summary>
        public List<Response.ChatMessage> Aged(List<Response.ChatMessage> lines, bool isUnixTime = false)
        {
            foreach (Response.ChatMessage line in lines)
                line.written_time = isUnixTime ? new DateTimeOffset(_writtenTimes[line.chat_id]).ToUnixTimeSeconds() : (long)(DateTime.UtcNow - _writtenTimes[line.chat_id]).TotalSeconds;
            return lines;
        }
    }
}
