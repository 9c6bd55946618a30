/*
 * Reads and writes one ranking row in the protocol buffer wire format using the SilentOrbit
 * ProtocolParser helpers. Every Deserialize overload either creates an instance or takes one, and
 * all of them end in DeserializeLength, which reads keyed fields until it reaches a byte limit.
 * The overloads differ only in how that limit is found: the rest of the stream, a varint length
 * prefix, or a length the caller gives. Serialize writes the fields in field-number order, and
 * SerializeToBytes and SerializeLengthDelimited build on it. A row written with
 * SerializeLengthDelimited is read back with DeserializeLengthDelimited.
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
		/// One row of the creature book point ranking.
		/// </summary>
		[Serializable]
		public class CreatureBookPointRankInfo
		{
			/// <summary>
			/// Wire field numbers. Each key byte below is the field number shifted left three bits
			/// plus the wire type: rank is 1 &lt;&lt; 3 | 0 = 8, and nickname is 4 &lt;&lt; 3 | 2 =
			/// 34.
			/// </summary>
			public const int rankFieldID = 1;
			public const int user_idFieldID = 2;
			public const int user_rankFieldID = 3;
			public const int nicknameFieldID = 4;
			public const int guild_nameFieldID = 5;
			public const int guild_markFieldID = 6;
			public const int leader_creature_data_idFieldID = 7;
			public const int creature_book_pointFieldID = 8;

			public int rank { get; set; }

			public int user_id { get; set; }

			public int user_rank { get; set; }

			public string nickname { get; set; }

			public string guild_name { get; set; }

			public int guild_mark { get; set; }

			public int leader_creature_data_id { get; set; }

			public int creature_book_point { get; set; }

			public CreatureBookPointRankInfo()
			{
			}

			public static CreatureBookPointRankInfo Deserialize(Stream stream)
			{
				CreatureBookPointRankInfo instance = new CreatureBookPointRankInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static CreatureBookPointRankInfo DeserializeLengthDelimited(Stream stream)
			{
				CreatureBookPointRankInfo instance = new CreatureBookPointRankInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static CreatureBookPointRankInfo DeserializeLength(Stream stream, int length)
			{
				CreatureBookPointRankInfo instance = new CreatureBookPointRankInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static CreatureBookPointRankInfo Deserialize(byte[] buffer)
			{
				CreatureBookPointRankInfo instance = new CreatureBookPointRankInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Only the fields present in buffer are overwritten; any field not on the wire keeps
			/// the value instance already held.
			/// </summary>
			public static CreatureBookPointRankInfo Deserialize(byte[] buffer, CreatureBookPointRankInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static CreatureBookPointRankInfo Deserialize(Stream stream, CreatureBookPointRankInfo instance)
			{
				// The stream must report Length, and every byte after Position is taken as this
				// one row.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static CreatureBookPointRankInfo DeserializeLengthDelimited(Stream stream, CreatureBookPointRankInfo instance)
			{
				// The prefix is a varint that counts only the body bytes after it.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static CreatureBookPointRankInfo DeserializeLength(Stream stream, int length, CreatureBookPointRankInfo instance)
			{
				// The limit is an absolute position, so a stream already advanced past earlier
				// data still reads only this row's bytes.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						// Key bytes 8, 16, 24, 48, 56 and 64 are single-byte varint keys, and 34
						// and 42 are length-prefixed strings. A matching byte is handled here
						// without decoding a full key.
						case 8:
							// The varint is read as 64 bits and cast to int. A negative rank that
							// Serialize wrote as ten bytes, for example -1 as 0xFFFFFFFFFFFFFFFF,
							// comes back as -1 through this cast.
							instance.rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.user_rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 34:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 42:
							instance.guild_name = ProtocolParser.ReadString(stream);
							continue;
						case 48:
							instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 64:
							instance.creature_book_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Any other byte starts a general key, which may span several bytes. Field 0
					// cannot occur in valid data and aborts; any other unlisted field is skipped
					// by its wire type, so a row carrying extra fields still parses.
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
				// If a field's value ran over the limit, Position ends up beyond it. That is
				// reported here rather than returning a row built partly from the next message's
				// bytes.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, CreatureBookPointRankInfo instance)
			{
				// Fields are written in field-number order. Readers do not depend on this, because
				// DeserializeLength accepts keys in any order.
				stream.WriteByte(8);
				// Casting an int to ulong sign-extends, so a negative value takes ten varint
				// bytes.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_rank);
				// An empty nickname is still written; only a null one is left out. A reader then
				// keeps its previous nickname, which is null for a new instance.
				if (instance.nickname != null)
				{
					stream.WriteByte(34);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				if (instance.guild_name != null)
				{
					stream.WriteByte(42);
					ProtocolParser.WriteString(stream, instance.guild_name);
				}
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_mark);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_book_point);
			}

			public static byte[] SerializeToBytes(CreatureBookPointRankInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, CreatureBookPointRankInfo instance)
			{
				// The body is built first because its byte length must be written before it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
