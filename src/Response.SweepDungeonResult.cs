/*
 * Encodes and decodes a single gain_gold count in protocol buffer wire format. Reading goes
 * through DeserializeLength, which takes key byte 8 (field 1 times eight, varint type 0) as
 * gain_gold, skips every other field and checks the byte limit. Writing always emits key 8
 * followed by the varint value.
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
		/// What a sweep of a cleared dungeon gained.
		/// </summary>
		[Serializable]
		public class SweepDungeonResult
		{
			public const int gain_goldFieldID = 1;

			public int gain_gold { get; set; }

			public SweepDungeonResult()
			{
			}

			public static SweepDungeonResult Deserialize(Stream stream)
			{
				SweepDungeonResult instance = new SweepDungeonResult();
				Deserialize(stream, instance);
				return instance;
			}

			public static SweepDungeonResult DeserializeLengthDelimited(Stream stream)
			{
				SweepDungeonResult instance = new SweepDungeonResult();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static SweepDungeonResult DeserializeLength(Stream stream, int length)
			{
				SweepDungeonResult instance = new SweepDungeonResult();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static SweepDungeonResult Deserialize(byte[] buffer)
			{
				SweepDungeonResult instance = new SweepDungeonResult();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static SweepDungeonResult Deserialize(byte[] buffer, SweepDungeonResult instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static SweepDungeonResult Deserialize(Stream stream, SweepDungeonResult instance)
			{
				// An empty stream gives length 0, so the loop never runs and gain_gold stays 0 on
				// a new instance.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static SweepDungeonResult DeserializeLengthDelimited(Stream stream, SweepDungeonResult instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static SweepDungeonResult DeserializeLength(Stream stream, int length, SweepDungeonResult instance)
			{
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							// For example, the bytes 08 AC 02 are key 8 followed by the varint AC
							// 02, which is 0x2C + 2*128 = 300.
							instance.gain_gold = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Any other key byte is decoded as a possibly multi-byte key and its value is
					// skipped, leaving gain_gold as it was.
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
				// Also catches a gain_gold varint whose bytes continue past the given length.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, SweepDungeonResult instance)
			{
				stream.WriteByte(8);
				// Zero is still written, as the bytes 08 00, so the encoded message is never
				// empty.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.gain_gold);
			}

			public static byte[] SerializeToBytes(SweepDungeonResult instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, SweepDungeonResult instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				// For gain_gold 300 the body is 08 AC 02, so the stream receives 03 08 AC 02.
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
