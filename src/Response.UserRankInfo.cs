/*
 * Reads and writes a user-rank row in the protocol buffers wire format, with ProtocolParser
 * supplying varints, keys and strings. The two Deserialize overloads, DeserializeLengthDelimited
 * and DeserializeLength all lead to the three-argument DeserializeLength, which owns the loop over
 * keys and the end-of-message check. Serialize writes the body, SerializeToBytes captures it in
 * memory, and SerializeLengthDelimited adds the varint size prefix that DeserializeLengthDelimited
 * reads back.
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
		/// The wire part of a user-rank ranking row; the other properties are in Response.NewMarkAndFriendInfo.cs.
		/// </summary>
		[Serializable]
		public partial class UserRankInfo
		{
			/// <summary>
			/// Wire field numbers. The matching key byte is field × 8 plus the wire type, so
			/// nickname's field 4 with length-delimited type 2 gives 34.
			/// </summary>
			public const int user_idFieldID = 1;
			public const int user_rankFieldID = 2;
			public const int rankFieldID = 3;
			public const int nicknameFieldID = 4;
			public const int guild_markFieldID = 5;
			public const int guild_nameFieldID = 6;
			public const int leader_creature_data_idFieldID = 7;

			public int user_id { get; set; }

			public UserRankInfo()
			{
			}

			public static UserRankInfo Deserialize(Stream stream)
			{
				// The caller's stream must end where this message ends.
				UserRankInfo instance = new UserRankInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static UserRankInfo DeserializeLengthDelimited(Stream stream)
			{
				UserRankInfo instance = new UserRankInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static UserRankInfo DeserializeLength(Stream stream, int length)
			{
				UserRankInfo instance = new UserRankInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static UserRankInfo Deserialize(byte[] buffer)
			{
				UserRankInfo instance = new UserRankInfo();
				// The buffer is treated as exactly one message without a prefix.
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static UserRankInfo Deserialize(byte[] buffer, UserRankInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static UserRankInfo Deserialize(Stream stream, UserRankInfo instance)
			{
				// Needs a stream that reports Length. Everything from the current position to the
				// end is taken as this message.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static UserRankInfo DeserializeLengthDelimited(Stream stream, UserRankInfo instance)
			{
				// The body length comes first as a varint, and the body follows immediately.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static UserRankInfo DeserializeLength(Stream stream, int length, UserRankInfo instance)
			{
				// End of this message as an absolute position: current position 20 plus length 35
				// stops at 55.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// One-byte keys of the seven known fields take the fast path. 24 is field 3 as
					// a varint (3<<3|0), 50 is field 6 as a string (6<<3|2), and 56 is field 7 as
					// a varint.
					switch (keyByte)
					{
						case 8:
							instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							// The 64-bit varint is cast to int, which gives back a negative value
							// that was written as ten bytes.
							instance.user_rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 34:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 40:
							instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 50:
							instance.guild_name = ProtocolParser.ReadString(stream);
							continue;
						case 56:
							instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Multi-byte or unknown keys are decoded in full here. Field 0 cannot occur in
					// valid data, and anything else is skipped by its wire type, so extra fields
					// in a reply are tolerated.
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
				// Ending beyond the limit means the last field overran the message. This throws
				// instead of returning the partly filled instance.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, UserRankInfo instance)
			{
				// The key bytes mirror the cases in DeserializeLength, so a round trip reads every
				// written field back into the same property.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_rank);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				// Both strings are optional on the wire. A null stays null on reading, while an
				// empty string is written and reads back as empty.
				if (instance.nickname != null)
				{
					stream.WriteByte(34);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_mark);
				if (instance.guild_name != null)
				{
					stream.WriteByte(50);
					ProtocolParser.WriteString(stream, instance.guild_name);
				}
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
			}

			public static byte[] SerializeToBytes(UserRankInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					// Only the bytes written are returned.
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, UserRankInfo instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				// The body is built fully before its length is known and written as the prefix.
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
