/*
 * Reads and writes one challenge arena ranking row in the protocol buffers wire format. Every
 * Deserialize overload, whether it is given bytes, a whole stream or a length prefix, ends up in
 * DeserializeLength. That method walks key bytes until it reaches a byte limit and stores each
 * known field on the instance. Serialize writes the fields in field-number order, and
 * SerializeToBytes collects that output into an array. SerializeLengthDelimited puts the array's
 * length in front, so the row can sit among other messages in one stream.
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
		/// One row of the challenge arena ranking.
		/// </summary>
		[Serializable]
		public class ChallengeArenaRankInfo
		{
			/// <summary>
			/// Field numbers of the wire format. A one-byte key is the field number shifted left
			/// three bits plus the wire type, so field 4 with wire type 2 (length-delimited) is
			/// 4*8+2 = 34, and field 1 as a varint is 8.
			/// </summary>
			public const int rankFieldID = 1;
			public const int user_idFieldID = 2;
			public const int user_rankFieldID = 3;
			public const int nicknameFieldID = 4;
			public const int leader_creatures_data_idFieldID = 5;
			public const int rank_pointFieldID = 6;
			public const int wave_countFieldID = 7;
			public const int kill_countFieldID = 8;

			public int rank { get; set; }

			public int user_id { get; set; }

			public int user_rank { get; set; }

			public string nickname { get; set; }

			public int leader_creatures_data_id { get; set; }

			public int rank_point { get; set; }

			public int wave_count { get; set; }

			public int kill_count { get; set; }

			public ChallengeArenaRankInfo()
			{
			}

			public static ChallengeArenaRankInfo Deserialize(Stream stream)
			{
				ChallengeArenaRankInfo instance = new ChallengeArenaRankInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static ChallengeArenaRankInfo DeserializeLengthDelimited(Stream stream)
			{
				ChallengeArenaRankInfo instance = new ChallengeArenaRankInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static ChallengeArenaRankInfo DeserializeLength(Stream stream, int length)
			{
				ChallengeArenaRankInfo instance = new ChallengeArenaRankInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static ChallengeArenaRankInfo Deserialize(byte[] buffer)
			{
				ChallengeArenaRankInfo instance = new ChallengeArenaRankInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static ChallengeArenaRankInfo Deserialize(byte[] buffer, ChallengeArenaRankInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static ChallengeArenaRankInfo Deserialize(Stream stream, ChallengeArenaRankInfo instance)
			{
				// This relies on the stream reporting Length, so it needs a seekable stream; the
				// MemoryStream built by the byte-array overloads is one.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static ChallengeArenaRankInfo DeserializeLengthDelimited(Stream stream, ChallengeArenaRankInfo instance)
			{
				// The length prefix is a varint, so a 200-byte row is preceded by the two bytes
				// 0xC8 0x01.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static ChallengeArenaRankInfo DeserializeLength(Stream stream, int length, ChallengeArenaRankInfo instance)
			{
				// Absolute end position of this message; reading stops there, so bytes that follow
				// in a shared stream are left unread. A field missing from the data keeps whatever
				// value the passed instance already had, and a field seen twice keeps its last
				// value.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							// Varints are read as 64-bit values and cast down. A negative int was
							// written as a ten-byte varint through the ulong cast, and the
							// truncating cast back to int restores it.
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
						case 40:
							instance.leader_creatures_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.rank_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.wave_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 64:
							instance.kill_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Any key not matched above, including a known field number sent with another
					// wire type, is decoded fully here and then skipped by its wire type, so
					// fields this class does not list are passed over.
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
				// Reached when the last field's data ran beyond the limit, for example a string
				// whose length points past the end of the message.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, ChallengeArenaRankInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_rank);
				// A null nickname writes nothing, so it reads back as null.
				if (instance.nickname != null)
				{
					stream.WriteByte(34);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creatures_data_id);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank_point);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.wave_count);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.kill_count);
			}

			public static byte[] SerializeToBytes(ChallengeArenaRankInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, ChallengeArenaRankInfo instance)
			{
				// The body is built in a separate buffer first because its byte count must be
				// written before it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
