/*
 * Converts a PvP event's bonus values, start and end times and active flag to and from
 * protocol-buffer bytes. All seven fields are varints with one-byte keys from 8 to 56, so every
 * known field is matched in the first switch. Every read path lands in DeserializeLength and every
 * write path in Serialize, with the length-delimited forms adding or consuming a varint byte
 * count.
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
		/// A PvP hot-time event: its bonuses and times.
		/// </summary>
		[Serializable]
		public class PvpEvent
		{
			public const int ladder_bonusFieldID = 1;
			public const int gold_bonusFieldID = 2;
			public const int creature_point_bonusFieldID = 3;
			public const int battle_point_bonusFieldID = 4;
			public const int start_timeFieldID = 5;
			public const int end_timeFieldID = 6;
			public const int activeFieldID = 7;

			public int ladder_bonus { get; set; }

			public int gold_bonus { get; set; }

			public int creature_point_bonus { get; set; }

			public int battle_point_bonus { get; set; }

			public long start_time { get; set; }

			public long end_time { get; set; }

			public bool active { get; set; }

			/// <summary>
			/// All fields start at 0 or false, and keep those values when the bytes omit them.
			/// </summary>
			public PvpEvent()
			{
			}

			public static PvpEvent Deserialize(Stream stream)
			{
				PvpEvent instance = new PvpEvent();
				Deserialize(stream, instance);
				return instance;
			}

			public static PvpEvent DeserializeLengthDelimited(Stream stream)
			{
				PvpEvent instance = new PvpEvent();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static PvpEvent DeserializeLength(Stream stream, int length)
			{
				PvpEvent instance = new PvpEvent();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static PvpEvent Deserialize(byte[] buffer)
			{
				PvpEvent instance = new PvpEvent();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Only the fields present in the buffer are overwritten; the others keep the values
			/// the instance already had.
			/// </summary>
			public static PvpEvent Deserialize(byte[] buffer, PvpEvent instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static PvpEvent Deserialize(Stream stream, PvpEvent instance)
			{
				// Uses the stream's total length, so a stream that cannot report its length has to
				// be read through the length-delimited or explicit-length forms.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static PvpEvent DeserializeLengthDelimited(Stream stream, PvpEvent instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static PvpEvent DeserializeLength(Stream stream, int length, PvpEvent instance)
			{
				// Absolute stop position: position 0 and length 12 read up to position 12.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// Each key byte is the field number times 8 with wire type 0, so 8 is field 1
					// and 56 is field 7. A field that repeats takes its last value.
					switch (keyByte)
					{
						case 8:
							// The varint is narrowed to int, keeping its low 32 bits.
							instance.ladder_bonus = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.gold_bonus = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.creature_point_bonus = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.battle_point_bonus = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							// Both times keep the full 64-bit value.
							instance.start_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.end_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.active = ProtocolParser.ReadBool(stream);
							continue;
					}

					// Keys not matched above are completed by ReadKey and, unless their field
					// number is 0, skipped.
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
				// Reached when a value ran past the limit.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, PvpEvent instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_bonus);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.gold_bonus);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_point_bonus);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.battle_point_bonus);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.start_time);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.end_time);
				stream.WriteByte(56);
				// The flag is always written, so false still costs two bytes: key 56 and value 0.
				ProtocolParser.WriteBool(stream, instance.active);
			}

			public static byte[] SerializeToBytes(PvpEvent instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, PvpEvent instance)
			{
				// The body is buffered first so its byte count can be written ahead of it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
