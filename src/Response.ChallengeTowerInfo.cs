/*
 * Converts one challenge tower floor record to and from the protocol buffers wire format. The
 * byte-array and stream overloads of Deserialize and DeserializeLengthDelimited all work out a
 * byte count and hand it to DeserializeLength, which fills the instance field by field. Serialize
 * writes the three fields in order. The two serialize helpers wrap that output in an array or put
 * a length prefix in front of it.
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
		/// A challenge tower floor the user has entered: its best clear grade (0 for none) and
		/// whether its first-clear reward was taken.
		/// </summary>
		[Serializable]
		public class ChallengeTowerInfo
		{
			/// <summary>
			/// Key bytes are the field number times eight plus the wire type: 8 and 16 are varints
			/// for fields 1 and 2, and 24 is field 3, whose flag is also sent as a varint.
			/// </summary>
			public const int challenge_tower_dungeon_idFieldID = 1;
			public const int challenge_tower_clear_gradeFieldID = 2;
			public const int gain_first_rewardFieldID = 3;

			public int challenge_tower_dungeon_id { get; set; }

			public int challenge_tower_clear_grade { get; set; }

			public bool gain_first_reward { get; set; }

			public ChallengeTowerInfo()
			{
			}

			public static ChallengeTowerInfo Deserialize(Stream stream)
			{
				ChallengeTowerInfo instance = new ChallengeTowerInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static ChallengeTowerInfo DeserializeLengthDelimited(Stream stream)
			{
				ChallengeTowerInfo instance = new ChallengeTowerInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static ChallengeTowerInfo DeserializeLength(Stream stream, int length)
			{
				ChallengeTowerInfo instance = new ChallengeTowerInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static ChallengeTowerInfo Deserialize(byte[] buffer)
			{
				ChallengeTowerInfo instance = new ChallengeTowerInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Fills an instance the caller supplies, so any field the buffer leaves out keeps the
			/// value the instance already holds.
			/// </summary>
			public static ChallengeTowerInfo Deserialize(byte[] buffer, ChallengeTowerInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static ChallengeTowerInfo Deserialize(Stream stream, ChallengeTowerInfo instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static ChallengeTowerInfo DeserializeLengthDelimited(Stream stream, ChallengeTowerInfo instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static ChallengeTowerInfo DeserializeLength(Stream stream, int length, ChallengeTowerInfo instance)
			{
				// This message's bytes end at limit; the loop stops there and leaves the rest of
				// the stream to the caller.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.challenge_tower_dungeon_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.challenge_tower_clear_grade = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.gain_first_reward = ProtocolParser.ReadBool(stream);
							continue;
					}

					// Keys the switch did not match, among them field numbers above 15, whose keys
					// take more than one byte, are decoded here. Field 0 is never valid, and every
					// other field is skipped by its wire type.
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
				// Triggered when a value straddled the limit, which means the given length did not
				// match the encoded fields.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, ChallengeTowerInfo instance)
			{
				// All three fields are written even at default values, so a fresh instance
				// serializes to six bytes: each key followed by a single zero byte.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_dungeon_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.challenge_tower_clear_grade);
				stream.WriteByte(24);
				ProtocolParser.WriteBool(stream, instance.gain_first_reward);
			}

			public static byte[] SerializeToBytes(ChallengeTowerInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, ChallengeTowerInfo instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
