/*
 * Reads and writes one past-duel entry in the protocol buffer wire format through ProtocolParser.
 * All the Deserialize overloads end in DeserializeLength, which fills fields from keyed values up
 * to a byte limit. The limit comes from the stream's end, a varint prefix or the caller. Serialize
 * writes the fields in field-number order. SerializeLengthDelimited prefixes that output with its
 * length, so a run of records can be read back one at a time with DeserializeLengthDelimited.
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
		/// One past PvP duel against the named opponent.
		/// </summary>
		[Serializable]
		public class DuelRecord
		{
			/// <summary>
			/// Result travels on the wire as its number. It is a separate type from
			/// DuelResult.Result, even though the two share the same values.
			/// </summary>
			public enum Result
			{
				VICTORY = 1,
				DEFEAT = 2,
				DRAW = 3
			}

			/// <summary>
			/// nickname (field 2) is the only length-prefixed field, with key 2 &lt;&lt; 3 | 2 =
			/// 18. The other fields are varints whose key is the field number times eight.
			/// </summary>
			public const int duel_idFieldID = 1;
			public const int nicknameFieldID = 2;
			public const int leagueFieldID = 3;
			public const int leader_data_idFieldID = 4;
			public const int victory_of_defeatFieldID = 5;
			public const int reward_ladder_scoreFieldID = 6;
			public const int dateFieldID = 7;

			/// <summary>
			/// duel_id and date are 64-bit, so they go through long casts rather than being
			/// truncated to int.
			/// </summary>
			public long duel_id { get; set; }

			public string nickname { get; set; }

			public int league { get; set; }

			public int leader_data_id { get; set; }

			public Result victory_of_defeat { get; set; }

			public int reward_ladder_score { get; set; }

			public long date { get; set; }

			public DuelRecord()
			{
			}

			public static DuelRecord Deserialize(Stream stream)
			{
				DuelRecord instance = new DuelRecord();
				Deserialize(stream, instance);
				return instance;
			}

			public static DuelRecord DeserializeLengthDelimited(Stream stream)
			{
				DuelRecord instance = new DuelRecord();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static DuelRecord DeserializeLength(Stream stream, int length)
			{
				DuelRecord instance = new DuelRecord();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static DuelRecord Deserialize(byte[] buffer)
			{
				DuelRecord instance = new DuelRecord();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Reusing an instance overwrites only the fields present in buffer.
			/// </summary>
			public static DuelRecord Deserialize(byte[] buffer, DuelRecord instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static DuelRecord Deserialize(Stream stream, DuelRecord instance)
			{
				// The stream must report Length, and the bytes after Position are read as exactly
				// one record.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static DuelRecord DeserializeLengthDelimited(Stream stream, DuelRecord instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static DuelRecord DeserializeLength(Stream stream, int length, DuelRecord instance)
			{
				// This is an absolute end position, so the loop reads only this record's bytes.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							// The long cast reverses Serialize's ulong cast, so any 64-bit value
							// round-trips, negatives included.
							instance.duel_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.league = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.leader_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							// The enum cast accepts any number, so a value other than 1, 2 or 3 is
							// kept as an unnamed Result. A new instance whose wire data has no
							// field 5 keeps 0.
							instance.victory_of_defeat = (Result)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.reward_ladder_score = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.date = (long)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// An unlisted key is decoded in full. Field 0 aborts, and any other field is
					// skipped by its wire type.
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
				// Position beyond limit means a value ran past the record's declared end.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, DuelRecord instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.duel_id);
				// A null nickname is left out, while an empty one is written as key 18 followed by
				// length 0.
				if (instance.nickname != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_data_id);
				stream.WriteByte(40);
				// The enum is written as its number; for example, DRAW becomes varint 3.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.victory_of_defeat);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_ladder_score);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.date);
			}

			public static byte[] SerializeToBytes(DuelRecord instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, DuelRecord instance)
			{
				// The record is serialized to a buffer first because the varint length has to come
				// before the body.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
