/*
 * Moves three integers (remaining boss hp, gem attack id and damage) to and from protocol buffer
 * wire format as varint fields 1 to 3. The Deserialize overloads all end in DeserializeLength,
 * which fills the matching properties and stops at a byte limit. Serialize writes the three fields
 * unconditionally in field order.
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
		/// The start of a raid attempt: the boss hp left, the gem attack used and the damage so
		/// far.
		/// </summary>
		[Serializable]
		public class TryRaidInfo
		{
			/// <summary>
			/// On the wire the keys are these numbers times eight: 8, 16 and 24.
			/// </summary>
			public const int remain_boss_hpFieldID = 1;
			public const int gem_attack_idFieldID = 2;
			public const int damageFieldID = 3;

			public int remain_boss_hp { get; set; }

			public int gem_attack_id { get; set; }

			public int damage { get; set; }

			public TryRaidInfo()
			{
			}

			public static TryRaidInfo Deserialize(Stream stream)
			{
				TryRaidInfo instance = new TryRaidInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static TryRaidInfo DeserializeLengthDelimited(Stream stream)
			{
				TryRaidInfo instance = new TryRaidInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static TryRaidInfo DeserializeLength(Stream stream, int length)
			{
				TryRaidInfo instance = new TryRaidInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static TryRaidInfo Deserialize(byte[] buffer)
			{
				TryRaidInfo instance = new TryRaidInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static TryRaidInfo Deserialize(byte[] buffer, TryRaidInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static TryRaidInfo Deserialize(Stream stream, TryRaidInfo instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static TryRaidInfo DeserializeLengthDelimited(Stream stream, TryRaidInfo instance)
			{
				// The prefix gives the byte count that follows, so several TryRaidInfo records can
				// sit back to back in one stream and each read stops at its own end.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static TryRaidInfo DeserializeLength(Stream stream, int length, TryRaidInfo instance)
			{
				long limit = stream.Position + length;
				// Each ProtocolParser read advances Position, so the loop condition is tested
				// again after every field.
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							// Because the narrowing cast keeps the low 32 bits, a remain_boss_hp
							// written as -5 reads back as -5.
							instance.remain_boss_hp = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.gem_attack_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							// If key 24 appears twice, the later damage value replaces the earlier
							// one.
							instance.damage = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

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
				// Also catches a varint that continues past the length given to this record.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, TryRaidInfo instance)
			{
				stream.WriteByte(8);
				// A negative remain_boss_hp becomes a ten-byte varint; 0 takes one byte and 1000
				// takes two (E8 07).
				ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_boss_hp);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.gem_attack_id);
				stream.WriteByte(24);
				// The smallest encoding, with all fields zero, is six bytes: 08 00 10 00 18 00.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.damage);
			}

			public static byte[] SerializeToBytes(TryRaidInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, TryRaidInfo instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
