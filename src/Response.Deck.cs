/*
 * Reads and writes a deck, made of a deck number and four creature ids, in the protocol buffer
 * wire format through ProtocolParser. All the Deserialize overloads end in DeserializeLength,
 * which reads keyed varints up to a byte limit. That limit comes from the stream's end, a varint
 * prefix or the caller. Serialize always writes all five fields, and SerializeToBytes returns them
 * as one array.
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
		/// The wire part of a deck; its properties and SerializeLengthDelimited are in Response.cs.
		/// </summary>
		[Serializable]
		public partial class Deck
		{
			/// <summary>
			/// Every field is a varint, so each key byte is the field number times eight, from 1 →
			/// 8 up to 5 → 40.
			/// </summary>
			public const int deck_idFieldID = 1;
			public const int creature1_idFieldID = 2;
			public const int creature2_idFieldID = 3;
			public const int creature3_idFieldID = 4;
			public const int creature4_idFieldID = 5;

			public Deck()
			{
			}

			public static Deck Deserialize(Stream stream)
			{
				Deck instance = new Deck();
				Deserialize(stream, instance);
				return instance;
			}

			public static Deck DeserializeLengthDelimited(Stream stream)
			{
				Deck instance = new Deck();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static Deck DeserializeLength(Stream stream, int length)
			{
				Deck instance = new Deck();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static Deck Deserialize(byte[] buffer)
			{
				Deck instance = new Deck();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static Deck Deserialize(byte[] buffer, Deck instance)
			{
				// Reading into an existing deck overwrites only the fields found in buffer; the
				// rest keep their old values.
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static Deck Deserialize(Stream stream, Deck instance)
			{
				// The stream must report Length, and the bytes left after Position are taken as
				// one whole deck.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static Deck DeserializeLengthDelimited(Stream stream, Deck instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static Deck DeserializeLength(Stream stream, int length, Deck instance)
			{
				// This is an absolute end position, so reading stops at the deck's own last byte
				// even when more data follows.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						// The value is decoded as 64 bits and cast to int, so an id written
						// negative reads back with the same value.
						case 8:
							instance.deck_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.creature1_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.creature2_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.creature3_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.creature4_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Any other key is decoded in full, even one longer than a byte. Field 0
					// cannot occur in valid data and aborts; other fields are skipped by their
					// wire type.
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
				// Position beyond limit means the last value crossed the deck's declared end.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, Deck instance)
			{
				// All five ids are written even when zero, so a serialized deck is at least ten
				// bytes: a one-byte key and a one-byte varint for each field.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.deck_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature1_id);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature2_id);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature3_id);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature4_id);
			}

			public static byte[] SerializeToBytes(Deck instance)
			{
				// ToArray copies only the bytes written, not the stream's spare buffer capacity.
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}
		}
	}
}
