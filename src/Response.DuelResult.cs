/*
 * Reads and writes the outcome of one duel in the protocol buffer wire format through
 * ProtocolParser. All the Deserialize overloads end in DeserializeLength, which reads keyed
 * varints up to a byte limit. That limit comes from the stream's end, a varint prefix or the
 * caller. Serialize writes all six fields in field-number order. SerializeLengthDelimited adds a
 * length prefix so the result can sit inside a larger message and be read back with
 * DeserializeLengthDelimited.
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
		/// The end of a PvP duel: its result, rewards and the user's new ladder score and league.
		/// </summary>
		[Serializable]
		public class DuelResult
		{
			/// <summary>
			/// This enum is separate from DuelRecord.Result. The numbers match, but values must be
			/// cast to move between the two types.
			/// </summary>
			public enum Result
			{
				VICTORY = 1,
				DEFEAT = 2,
				DRAW = 3
			}

			/// <summary>
			/// All six fields are varints, so the key bytes are the field numbers times eight: 8,
			/// 16, 24, 32, 40 and 48.
			/// </summary>
			public const int duel_idFieldID = 1;
			public const int victory_of_defeatFieldID = 2;
			public const int reward_goldFieldID = 3;
			public const int reward_cpFieldID = 4;
			public const int ladder_scoreFieldID = 5;
			public const int leagueFieldID = 6;

			/// <summary>
			/// duel_id is 64-bit and round-trips through the long and ulong casts unchanged.
			/// </summary>
			public long duel_id { get; set; }

			public Result victory_of_defeat { get; set; }

			public int reward_gold { get; set; }

			public int reward_cp { get; set; }

			public int ladder_score { get; set; }

			public int league { get; set; }

			public DuelResult()
			{
			}

			public static DuelResult Deserialize(Stream stream)
			{
				DuelResult instance = new DuelResult();
				Deserialize(stream, instance);
				return instance;
			}

			public static DuelResult DeserializeLengthDelimited(Stream stream)
			{
				DuelResult instance = new DuelResult();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static DuelResult DeserializeLength(Stream stream, int length)
			{
				DuelResult instance = new DuelResult();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static DuelResult Deserialize(byte[] buffer)
			{
				DuelResult instance = new DuelResult();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Fields missing from buffer keep whatever instance already held.
			/// </summary>
			public static DuelResult Deserialize(byte[] buffer, DuelResult instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static DuelResult Deserialize(Stream stream, DuelResult instance)
			{
				// The stream must report Length, and everything after Position is read as one
				// result.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static DuelResult DeserializeLengthDelimited(Stream stream, DuelResult instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static DuelResult DeserializeLength(Stream stream, int length, DuelResult instance)
			{
				// This is an absolute end position; the loop reads keys until Position reaches it.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.duel_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							// Any number is accepted by the enum cast. A new instance without
							// field 2 keeps 0, which is none of the named values.
							instance.victory_of_defeat = (Result)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							// The 64-bit varint is cast to int, which recovers negative values
							// that Serialize sign-extended.
							instance.reward_gold = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.reward_cp = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.ladder_score = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.league = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// An unlisted key is decoded in full. Field 0 aborts, and other fields are
					// skipped by wire type.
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
				// Position beyond limit means the last value crossed the result's declared end.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, DuelResult instance)
			{
				// Every field is written even when zero, so the output is at least twelve bytes: a
				// key and a one-byte varint for each of the six fields.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.duel_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.victory_of_defeat);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_gold);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_cp);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_score);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
			}

			public static byte[] SerializeToBytes(DuelResult instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, DuelResult instance)
			{
				// The body is serialized first because its varint length has to be written ahead
				// of it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
