/*
 * Converts one raid-ranking row between its object form and the protocol buffers wire format, with
 * ProtocolParser doing the varint and string work. Every read entry point either creates an
 * instance or takes one from the caller, and all of them end in DeserializeLength, which fills
 * properties from a bounded span of the stream. Every write entry point ends in Serialize.
 * SerializeLengthDelimited puts a byte count in front, which is the framing
 * DeserializeLengthDelimited expects.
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
		/// One member's row in the guild raid contribution ranking.
		/// </summary>
		[Serializable]
		public class UserRaidRankInfo
		{
			/// <summary>
			/// Field numbers on the wire. Each key byte in the switch below is the field number
			/// shifted left three bits, with the wire type in the low three bits.
			/// </summary>
			public const int rankingFieldID = 1;
			public const int rankFieldID = 2;
			public const int nicknameFieldID = 3;
			public const int leader_creature_data_idFieldID = 4;
			public const int damageFieldID = 5;

			public int ranking { get; set; }

			public int rank { get; set; }

			public string nickname { get; set; }

			public int leader_creature_data_id { get; set; }

			public long damage { get; set; }

			public UserRaidRankInfo()
			{
			}

			public static UserRaidRankInfo Deserialize(Stream stream)
			{
				UserRaidRankInfo instance = new UserRaidRankInfo();
				// The stream is taken to hold nothing after this message.
				Deserialize(stream, instance);
				return instance;
			}

			public static UserRaidRankInfo DeserializeLengthDelimited(Stream stream)
			{
				UserRaidRankInfo instance = new UserRaidRankInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static UserRaidRankInfo DeserializeLength(Stream stream, int length)
			{
				UserRaidRankInfo instance = new UserRaidRankInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static UserRaidRankInfo Deserialize(byte[] buffer)
			{
				UserRaidRankInfo instance = new UserRaidRankInfo();
				// The whole buffer is one message with no length prefix in front.
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static UserRaidRankInfo Deserialize(byte[] buffer, UserRaidRankInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static UserRaidRankInfo Deserialize(Stream stream, UserRaidRankInfo instance)
			{
				// Reading Stream.Length needs a seekable stream. The span is whatever remains
				// after the current position, and a remainder of 0 returns the instance unchanged.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static UserRaidRankInfo DeserializeLengthDelimited(Stream stream, UserRaidRankInfo instance)
			{
				// The varint prefix gives the body's byte count, and the body starts right after
				// it. A prefix byte 0x0A means a ten-byte body.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static UserRaidRankInfo DeserializeLength(Stream stream, int length, UserRaidRankInfo instance)
			{
				// Absolute position where this message ends. Starting at position 4 with length
				// 10, reading stops at position 14.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// Known fields whose key fits in one byte are matched directly. 8 is field 1
					// as a varint (1<<3|0), 26 is field 3 length-delimited (3<<3|2), and 40 is
					// field 5 as a varint (5<<3|0).
					switch (keyByte)
					{
						case 8:
							// A varint is read as 64 bits and then cast down. A negative int was
							// written as a ten-byte varint, and the cast returns it to the same
							// value.
							instance.ranking = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 26:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 32:
							instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.damage = (long)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Any other key, including one longer than a byte, is decoded in full. Field 0
					// is never valid. Unknown fields are skipped according to their wire type, so
					// a message carrying extra fields still reads.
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
				// A field that ran across the limit leaves the position beyond it, and this is
				// reported instead of returning the partly filled instance.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, UserRaidRankInfo instance)
			{
				// Fields go out in field-number order with fixed one-byte keys. A negative ranking
				// cast to ulong becomes a ten-byte varint.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ranking);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				if (instance.nickname != null)
				{
					stream.WriteByte(26);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.damage);
			}

			public static byte[] SerializeToBytes(UserRaidRankInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					// ToArray returns only the bytes written, not the stream's spare capacity.
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, UserRaidRankInfo instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				// The prefix must be the exact body size, so the body is built in memory first. A
				// 23-byte body gets the single prefix byte 23.
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
