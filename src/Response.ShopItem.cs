/*
 * Converts one shop entry between objects and protocol buffer wire format. The Deserialize
 * overloads differ only in where the bytes come from and whether a new instance is made. All of
 * them finish in DeserializeLength, which dispatches on the key byte and leaves unsent fields
 * untouched. Serialize always writes fields 1 to 5 and writes url only when it is set;
 * SerializeToBytes and SerializeLengthDelimited both call it.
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
		/// One shop row the server offers: the product, its shop, end time, sold-out flag, price and
		/// banner url.
		/// </summary>
		[Serializable]
		public class ShopItem
		{
			/// <summary>
			/// Key bytes 8, 16, 24, 32 and 40 are the varint keys of fields 1 to 5 (field times
			/// eight), and 50 is field 6 length-delimited (6*8+2).
			/// </summary>
			public const int shop_data_idFieldID = 1;
			public const int shop_typeFieldID = 2;
			public const int end_timeFieldID = 3;
			public const int sold_outFieldID = 4;
			public const int priceFieldID = 5;
			public const int urlFieldID = 6;

			public int shop_data_id { get; set; }

			public int shop_type { get; set; }

			public long end_time { get; set; }

			public bool sold_out { get; set; }

			public int price { get; set; }

			public string url { get; set; }

			public ShopItem()
			{
			}

			public static ShopItem Deserialize(Stream stream)
			{
				ShopItem instance = new ShopItem();
				Deserialize(stream, instance);
				return instance;
			}

			public static ShopItem DeserializeLengthDelimited(Stream stream)
			{
				ShopItem instance = new ShopItem();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static ShopItem DeserializeLength(Stream stream, int length)
			{
				ShopItem instance = new ShopItem();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static ShopItem Deserialize(byte[] buffer)
			{
				ShopItem instance = new ShopItem();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static ShopItem Deserialize(byte[] buffer, ShopItem instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static ShopItem Deserialize(Stream stream, ShopItem instance)
			{
				// A byte buffer is read to its end as one ShopItem, so any bytes after the message
				// would be parsed as more fields.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static ShopItem DeserializeLengthDelimited(Stream stream, ShopItem instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static ShopItem DeserializeLength(Stream stream, int length, ShopItem instance)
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
							instance.shop_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.shop_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							// end_time is a long, so all 64 varint bits are kept, unlike the int
							// fields that are narrowed.
							instance.end_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.sold_out = ProtocolParser.ReadBool(stream);
							continue;
						case 40:
							// price is narrowed to int, keeping the low 32 bits, so a varint of
							// 2^32 reads as 0.
							instance.price = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 50:
							instance.url = ProtocolParser.ReadString(stream);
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
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, ShopItem instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.shop_data_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.shop_type);
				stream.WriteByte(24);
				// A negative end_time is cast to ulong and written as a ten-byte varint, and the
				// long cast on read turns it back into the same value.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.end_time);
				stream.WriteByte(32);
				ProtocolParser.WriteBool(stream, instance.sold_out);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.price);
				// With url null, no key 50 is written and a fresh reader leaves url null. An empty
				// string is written and read back as empty.
				if (instance.url != null)
				{
					stream.WriteByte(50);
					ProtocolParser.WriteString(stream, instance.url);
				}
			}

			public static byte[] SerializeToBytes(ShopItem instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					// ToArray copies only the bytes written, not the MemoryStream's spare
					// capacity.
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, ShopItem instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
