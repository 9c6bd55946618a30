/*
 * Converts a guild member's summary row to and from protocol-buffer bytes. Every read overload
 * ends in DeserializeLength, which walks key/value pairs until a byte limit. The plain stream form
 * reads to the stream's end, the length-delimited form first reads a varint byte count, and the
 * buffer forms wrap the array in a MemoryStream. Writing runs the other way: Serialize emits the
 * fields in field order, SerializeToBytes buffers that output, and SerializeLengthDelimited puts
 * the buffered byte count in front of it.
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
		/// A guild member's summary row.
		/// </summary>
		[Serializable]
		public class OneLineUserInfo
		{
			/// <summary>
			/// Field numbers on the wire. Each key byte used by the reader and by Serialize is the
			/// field number shifted left three bits plus the wire type; for example, field 2 as a
			/// string gives 2*8+2 = 18.
			/// </summary>
			public const int user_idFieldID = 1;
			public const int nicknameFieldID = 2;
			public const int rankFieldID = 3;
			public const int leagueFieldID = 4;
			public const int leader_creature_data_idFieldID = 5;
			public const int guild_member_levelFieldID = 6;
			public const int last_logout_timeFieldID = 7;
			public const int guild_attendedFieldID = 8;
			public const int donation_countFieldID = 9;
			public const int received_creature_countFieldID = 10;
			public const int gain_guild_expFieldID = 11;
			public const int donation_goldFieldID = 12;
			public const int try_raid_countFieldID = 13;

			public int user_id { get; set; }

			public string nickname { get; set; }

			public int rank { get; set; }

			public int league { get; set; }

			public int leader_creature_data_id { get; set; }

			public int guild_member_level { get; set; }

			public long last_logout_time { get; set; }

			public bool guild_attended { get; set; }

			public int donation_count { get; set; }

			public int received_creature_count { get; set; }

			public long gain_guild_exp { get; set; }

			public long donation_gold { get; set; }

			public int try_raid_count { get; set; }

			public OneLineUserInfo()
			{
			}

			public static OneLineUserInfo Deserialize(Stream stream)
			{
				OneLineUserInfo instance = new OneLineUserInfo();
				// The new instance starts with every number at 0, the flag false and nickname
				// null, and a field that the bytes omit keeps that value.
				Deserialize(stream, instance);
				return instance;
			}

			public static OneLineUserInfo DeserializeLengthDelimited(Stream stream)
			{
				OneLineUserInfo instance = new OneLineUserInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static OneLineUserInfo DeserializeLength(Stream stream, int length)
			{
				OneLineUserInfo instance = new OneLineUserInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static OneLineUserInfo Deserialize(byte[] buffer)
			{
				OneLineUserInfo instance = new OneLineUserInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Decodes into the given instance, so fields absent from the buffer keep whatever
			/// values the instance already held.
			/// </summary>
			public static OneLineUserInfo Deserialize(byte[] buffer, OneLineUserInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static OneLineUserInfo Deserialize(Stream stream, OneLineUserInfo instance)
			{
				// The length comes from stream.Length, so the stream must be able to report its
				// length. With 30 bytes left after the current position, exactly those 30 are
				// read.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static OneLineUserInfo DeserializeLengthDelimited(Stream stream, OneLineUserInfo instance)
			{
				// The prefix is a varint: a 300-byte body is preceded by the two bytes 0xAC 0x02.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static OneLineUserInfo DeserializeLength(Stream stream, int length, OneLineUserInfo instance)
			{
				// The limit is an absolute position. With position 10 and length 25, the loop runs
				// until position 35, and a length of 0 returns the instance unchanged.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// Known fields are matched on their single key byte, from 8 (field 1, varint)
					// through 18 (field 2, string) up to 104 (field 13). A field that appears
					// twice is overwritten by its later value.
					switch (keyByte)
					{
						case 8:
							// The varint is read as 64 bits and narrowed to int, keeping only the
							// low 32 bits.
							instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.league = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.guild_member_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.last_logout_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 64:
							instance.guild_attended = ProtocolParser.ReadBool(stream);
							continue;
						case 72:
							instance.donation_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 80:
							instance.received_creature_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 88:
							instance.gain_guild_exp = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 96:
							instance.donation_gold = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 104:
							instance.try_raid_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Any byte not matched above starts a key that ReadKey completes. For field
					// numbers above 15 this takes more than one byte.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							// No field may have number 0, so such a key means the reader is out of
							// step with the message layout.
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							// Unknown fields are skipped according to their wire type, so bytes
							// carrying extra fields still parse.
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// The loop only exits with the position at or past the limit. A value that ran
				// across the limit, such as a long string, leaves the position beyond it and ends
				// up here.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, OneLineUserInfo instance)
			{
				stream.WriteByte(8);
				// Ints are cast to ulong with sign extension, so a negative value such as -1
				// becomes a ten-byte varint. Narrowing it back on read restores -1.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				// A null nickname writes no key at all, so reading the bytes into a fresh instance
				// leaves nickname null.
				if (instance.nickname != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_member_level);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.last_logout_time);
				stream.WriteByte(64);
				ProtocolParser.WriteBool(stream, instance.guild_attended);
				stream.WriteByte(72);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.donation_count);
				stream.WriteByte(80);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.received_creature_count);
				stream.WriteByte(88);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.gain_guild_exp);
				stream.WriteByte(96);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.donation_gold);
				stream.WriteByte(104);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.try_raid_count);
			}

			public static byte[] SerializeToBytes(OneLineUserInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, OneLineUserInfo instance)
			{
				// The body is built in memory first because its byte count must be written before
				// it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
