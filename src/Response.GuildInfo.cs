/*
 * Holds a guild's identity, join conditions, auto-join flag and three int lists about abilities,
 * and converts them to and from protocol buffer bytes. All reads end in DeserializeLength, which
 * switches on one-byte keys until a byte limit. All writes end in Serialize, which
 * SerializeToBytes and SerializeLengthDelimited wrap. The code keeps no link between ability_slot,
 * ability_index and ability_level: each list is filled on its own in wire order, so any pairing by
 * position depends on the sender writing them in matching order.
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
		/// A guild: its name, mark, level, members, join conditions, equipped ability slots, and the
		/// abilities it has learned (ability_index, 512_GuildAbility) with their levels (ability_level).
		/// </summary>
		[Serializable]
		public class GuildInfo
		{
			public const int guild_idFieldID = 1;
			public const int guild_nameFieldID = 2;
			public const int markFieldID = 3;
			public const int levelFieldID = 4;
			public const int member_countFieldID = 5;
			public const int master_nameFieldID = 6;
			public const int auto_joiningFieldID = 7;
			public const int rank_conditionFieldID = 8;
			public const int ladder_score_conditionFieldID = 9;
			public const int ability_slotFieldID = 10;
			public const int ability_indexFieldID = 11;
			public const int ability_levelFieldID = 12;

			public int guild_id { get; set; }

			public string guild_name { get; set; }

			public int mark { get; set; }

			public int level { get; set; }

			public int member_count { get; set; }

			public string master_name { get; set; }

			public bool auto_joining { get; set; }

			public int rank_condition { get; set; }

			public int ladder_score_condition { get; set; }

			public List<int> ability_slot { get; set; }

			public List<int> ability_index { get; set; }

			public List<int> ability_level { get; set; }

			public GuildInfo()
			{
				// The lists start empty so the decoder can Add to them directly, and an absent
				// field leaves them empty instead of null.
				ability_slot = new List<int>();
				ability_index = new List<int>();
				ability_level = new List<int>();
			}

			public static GuildInfo Deserialize(Stream stream)
			{
				GuildInfo instance = new GuildInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static GuildInfo DeserializeLengthDelimited(Stream stream)
			{
				GuildInfo instance = new GuildInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static GuildInfo DeserializeLength(Stream stream, int length)
			{
				GuildInfo instance = new GuildInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static GuildInfo Deserialize(byte[] buffer)
			{
				GuildInfo instance = new GuildInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Fields are merged into the given instance: list values are appended to existing
			/// entries, and scalar fields that appear overwrite the old values.
			/// </summary>
			public static GuildInfo Deserialize(byte[] buffer, GuildInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static GuildInfo Deserialize(Stream stream, GuildInfo instance)
			{
				// Needs a seekable stream, since Length and Position give the remaining byte
				// count.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static GuildInfo DeserializeLengthDelimited(Stream stream, GuildInfo instance)
			{
				// The varint prefix gives the body's byte count, so several messages can follow
				// one another in a single stream.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static GuildInfo DeserializeLength(Stream stream, int length, GuildInfo instance)
			{
				// The absolute end of this message, so a nested or back-to-back message stops at
				// its own boundary.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// Twelve one-byte keys cover fields 1 to 12, each the field id times 8 plus
					// the wire type. Strings add 2 (18 for field 2, 50 for field 6), and the rest
					// are varints, such as 56 for the bool in field 7.
					switch (keyByte)
					{
						case 8:
							instance.guild_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.guild_name = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.mark = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.member_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 50:
							instance.master_name = ProtocolParser.ReadString(stream);
							continue;
						case 56:
							instance.auto_joining = ProtocolParser.ReadBool(stream);
							continue;
						case 64:
							instance.rank_condition = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 72:
							instance.ladder_score_condition = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 80:
							// Each list gets one element per key occurrence, so each list's length
							// depends only on how many of its keys the sender wrote, and the three
							// need not be equal.
							instance.ability_slot.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case 88:
							instance.ability_index.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case 96:
							instance.ability_level.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
					}

					// Keys not in the fast cases, including field ids above 15 whose keys take two
					// bytes, are parsed here. Field 0 throws, and other unknown fields are skipped
					// by wire type so decoding carries on.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// An element that ran past the limit leaves Position beyond it, and this turns
				// that into an error rather than returning a partial guild.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, GuildInfo instance)
			{
				// Scalars go out in field-id order and the three lists come last, each written in
				// full before the next, so a reader sees all slots, then all indexes, then all
				// levels.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_id);
				if (instance.guild_name != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.guild_name);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.mark);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.level);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.member_count);
				if (instance.master_name != null)
				{
					stream.WriteByte(50);
					ProtocolParser.WriteString(stream, instance.master_name);
				}
				stream.WriteByte(56);
				// auto_joining is written even when false, so a decoded copy always has the flag
				// set explicitly.
				ProtocolParser.WriteBool(stream, instance.auto_joining);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank_condition);
				stream.WriteByte(72);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_score_condition);
				// A list that a caller set to null is skipped instead of throwing. An empty list
				// also writes nothing, so both decode as empty lists.
				if (instance.ability_slot != null)
				{
					foreach (int item in instance.ability_slot)
					{
						stream.WriteByte(80);
						// A negative value cast to ulong takes ten bytes, and the (int) cast on
						// read restores it.
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				if (instance.ability_index != null)
				{
					foreach (int item in instance.ability_index)
					{
						stream.WriteByte(88);
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				if (instance.ability_level != null)
				{
					foreach (int item in instance.ability_level)
					{
						stream.WriteByte(96);
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
			}

			public static byte[] SerializeToBytes(GuildInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, GuildInfo instance)
			{
				// The body goes to a buffer first so that its byte count can be written as the
				// varint prefix before it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
