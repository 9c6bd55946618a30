/*
 * Reads and writes one raid member's record in protocol buffer wire format, with SilentOrbit's
 * ProtocolParser doing the varint, string and bool encoding. Every Deserialize overload ends in
 * DeserializeLength. That method walks keys up to a byte limit and fills a new or caller-supplied
 * instance, and fields absent from the input keep whatever value that instance already held.
 * Serialize writes the nine fields in field-number order, and SerializeToBytes and
 * SerializeLengthDelimited wrap it for a byte array or a prefixed stream entry.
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
		/// One guild member's part in a raid.
		/// </summary>
		[Serializable]
		public class RaidMemberInfo
		{
			/// <summary>
			/// Each constant is a field number on the wire, and the key byte matched below is the
			/// number times eight plus the wire type. So nickname (field 2, length-delimited type
			/// 2) is 2*8+2 = 18, and damage (field 7, varint type 0) is 7*8+0 = 56.
			/// </summary>
			public const int user_idFieldID = 1;
			public const int nicknameFieldID = 2;
			public const int rankFieldID = 3;
			public const int leader_creature_data_idFieldID = 4;
			public const int guild_member_levelFieldID = 5;
			public const int attack_countFieldID = 6;
			public const int damageFieldID = 7;
			public const int damage_gradeFieldID = 8;
			public const int donated_creatureFieldID = 9;

			public int user_id { get; set; }

			public string nickname { get; set; }

			public int rank { get; set; }

			public int leader_creature_data_id { get; set; }

			public int guild_member_level { get; set; }

			public int attack_count { get; set; }

			public int damage { get; set; }

			public int damage_grade { get; set; }

			public bool donated_creature { get; set; }

			public RaidMemberInfo()
			{
			}

			public static RaidMemberInfo Deserialize(Stream stream)
			{
				RaidMemberInfo instance = new RaidMemberInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static RaidMemberInfo DeserializeLengthDelimited(Stream stream)
			{
				RaidMemberInfo instance = new RaidMemberInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static RaidMemberInfo DeserializeLength(Stream stream, int length)
			{
				RaidMemberInfo instance = new RaidMemberInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static RaidMemberInfo Deserialize(byte[] buffer)
			{
				RaidMemberInfo instance = new RaidMemberInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static RaidMemberInfo Deserialize(byte[] buffer, RaidMemberInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static RaidMemberInfo Deserialize(Stream stream, RaidMemberInfo instance)
			{
				// Stream.Length needs a seekable stream, and the remaining byte count is cast to
				// int, so the message must fit in int range.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static RaidMemberInfo DeserializeLengthDelimited(Stream stream, RaidMemberInfo instance)
			{
				// The prefix is the varint byte count written by SerializeLengthDelimited; it is
				// read first so DeserializeLength knows where this message stops.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static RaidMemberInfo DeserializeLength(Stream stream, int length, RaidMemberInfo instance)
			{
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// A known field sent with another wire type does not match here. For example,
					// byte 10 is field 1 as length-delimited, so it falls through to ReadKey and
					// is skipped rather than read as user_id.
					switch (keyByte)
					{
						case 8:
							// The 64-bit varint is narrowed to int, and by default C# keeps the
							// low 32 bits, so a value written from -1 as 2^64-1 reads back as -1.
							instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.guild_member_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.attack_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.damage = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 64:
							instance.damage_grade = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 72:
							instance.donated_creature = ProtocolParser.ReadBool(stream);
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							// Unknown fields are stepped over according to their wire type, so
							// input carrying extra field numbers still parses.
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// A field whose value crossed the limit leaves Position beyond it; this turns that
				// into an error instead of letting the next read start mid-field.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, RaidMemberInfo instance)
			{
				stream.WriteByte(8);
				// Negative ints are widened to ulong first, so -1 becomes 2^64-1 and takes ten
				// varint bytes, while zero still costs two bytes, key and value.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				if (instance.nickname != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_member_level);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.attack_count);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.damage);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.damage_grade);
				stream.WriteByte(72);
				ProtocolParser.WriteBool(stream, instance.donated_creature);
			}

			public static byte[] SerializeToBytes(RaidMemberInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, RaidMemberInfo instance)
			{
				// The body is built in a buffer first because its byte count must be written
				// before it and is not known until it has been written.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
