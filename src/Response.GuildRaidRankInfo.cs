/*
 * Represents one guild's line in a raid ranking, with its position, guild details, raid boss level
 * and a 64-bit damage total, and converts it to and from protocol buffer bytes. The three
 * byte-array and stream Deserialize overloads, plus the length-prefixed and fixed-length ones, all
 * reach DeserializeLength, which reads keys until an absolute byte limit. Serialize writes every
 * field in id order, and SerializeToBytes and SerializeLengthDelimited wrap it. Nothing is shared
 * between calls, and each call works only on the stream and instance it is given.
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
		/// One guild's row in the guild raid ranking.
		/// </summary>
		[Serializable]
		public class GuildRaidRankInfo
		{
			public const int rankingFieldID = 1;
			public const int guild_nameFieldID = 2;
			public const int guild_markFieldID = 3;
			public const int guild_levelFieldID = 4;
			public const int member_countFieldID = 5;
			public const int raid_boss_levelFieldID = 6;
			public const int damageFieldID = 7;

			public int ranking { get; set; }

			public string guild_name { get; set; }

			public int guild_mark { get; set; }

			public int guild_level { get; set; }

			public int member_count { get; set; }

			public int raid_boss_level { get; set; }

			/// <summary>
			/// damage is a long so that totals above 2,147,483,647 still fit. It travels as a
			/// varint like the int fields.
			/// </summary>
			public long damage { get; set; }

			/// <summary>
			/// No lists to create: numbers default to zero, and guild_name stays null until key 18
			/// is read.
			/// </summary>
			public GuildRaidRankInfo()
			{
			}

			public static GuildRaidRankInfo Deserialize(Stream stream)
			{
				GuildRaidRankInfo instance = new GuildRaidRankInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static GuildRaidRankInfo DeserializeLengthDelimited(Stream stream)
			{
				GuildRaidRankInfo instance = new GuildRaidRankInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static GuildRaidRankInfo DeserializeLength(Stream stream, int length)
			{
				GuildRaidRankInfo instance = new GuildRaidRankInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static GuildRaidRankInfo Deserialize(byte[] buffer)
			{
				GuildRaidRankInfo instance = new GuildRaidRankInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Decodes into the caller's instance, so fields absent from the buffer keep whatever
			/// values that instance already had.
			/// </summary>
			public static GuildRaidRankInfo Deserialize(byte[] buffer, GuildRaidRankInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static GuildRaidRankInfo Deserialize(Stream stream, GuildRaidRankInfo instance)
			{
				// The stream must be seekable, since its Length and Position are used to find how
				// many bytes remain.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static GuildRaidRankInfo DeserializeLengthDelimited(Stream stream, GuildRaidRankInfo instance)
			{
				// The varint prefix states the body size, and that size becomes the limit in
				// DeserializeLength.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static GuildRaidRankInfo DeserializeLength(Stream stream, int length, GuildRaidRankInfo instance)
			{
				// limit is absolute, so a row nested inside a larger ranking message stops at its
				// own end.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// One-byte keys are the field id times 8 plus the wire type: 18 is the string
					// in field 2 (2*8+2), and 8 to 56 in steps of 8 are the varint fields.
					switch (keyByte)
					{
						case 8:
							instance.ranking = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.guild_name = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.guild_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.member_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.raid_boss_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							// The (long) cast keeps the full 64-bit value, and a negative damage
							// written as ten bytes comes back unchanged.
							instance.damage = (long)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Unmatched keys are parsed in full. Field 0 cannot be valid and throws, and
					// any other field is skipped by its wire type.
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
				// If a value ran past the limit, Position ends beyond it and the row is rejected
				// rather than returned partly read.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, GuildRaidRankInfo instance)
			{
				// Fields are written in id order, the same order as the cases in
				// DeserializeLength, though the reader accepts any order.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ranking);
				// A row read back without key 18 therefore has a null guild_name, not an empty
				// one.
				if (instance.guild_name != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.guild_name);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_mark);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_level);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.member_count);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_boss_level);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.damage);
			}

			public static byte[] SerializeToBytes(GuildRaidRankInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, GuildRaidRankInfo instance)
			{
				// The body is built in a buffer first because its byte count has to be written as
				// a varint before it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
