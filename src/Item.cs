/*
 * Holds one item as a protocol-buffer message and reads and writes it with ProtocolParser. Every
 * read overload creates or takes an instance and ends in DeserializeLength, which loops over keys
 * until the given byte count is used up. The write side emits all six fields as varints and, for
 * nesting, wraps them with a length prefix. Response uses the length-delimited forms for its item
 * and item_list fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// One owned item: its id, table row, level, experience, option row and lock.
	/// </summary>
	[Serializable]
	public class Item
	{
		/// <summary>
		/// These are the field numbers as sent. A one-byte key is the number shifted left three
		/// bits with wire type 0, so field 1 is key 8 and field 6 is key 48.
		/// </summary>
		public const int item_idFieldID = 1;
		public const int item_data_idFieldID = 2;
		public const int levelFieldID = 3;
		public const int expFieldID = 4;
		public const int option_data_idFieldID = 5;
		public const int item_lockFieldID = 6;

		public int item_id { get; set; }

		public int item_data_id { get; set; }

		public int level { get; set; }

		public int exp { get; set; }

		public int option_data_id { get; set; }

		public bool item_lock { get; set; }

		public Item()
		{
		}

		public static Item Deserialize(Stream stream)
		{
			Item instance = new Item();
			Deserialize(stream, instance);
			return instance;
		}

		public static Item DeserializeLengthDelimited(Stream stream)
		{
			Item instance = new Item();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Item DeserializeLength(Stream stream, int length)
		{
			Item instance = new Item();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		public static Item Deserialize(byte[] buffer)
		{
			Item instance = new Item();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Item Deserialize(byte[] buffer, Item instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The stream holds exactly this one message, so it is read up to the stream's end.
		/// </summary>
		public static Item Deserialize(Stream stream, Item instance)
		{
			// The byte count is everything from Position to the end, so the stream must support
			// Length.
			return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
		}

		public static Item DeserializeLengthDelimited(Stream stream, Item instance)
		{
			// The message starts with its byte count as a varint, and that count then bounds the
			// field loop.
			int length = (int)ProtocolParser.ReadUInt32(stream);
			return DeserializeLength(stream, length, instance);
		}

		public static Item DeserializeLength(Stream stream, int length, Item instance)
		{
			// limit is an absolute position, so a message nested in a longer stream stops at its
			// own end.
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				switch (keyByte)
				{
					// Known keys are matched on the raw byte, before ReadKey, because every field
					// here fits a one-byte key.
					case 8:
						// The varint is read as 64 bits and then cast, so a negative int that was
						// written as ten bytes reads back as the same value.
						instance.item_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 16:
						instance.item_data_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 24:
						instance.level = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 32:
						instance.exp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 40:
						instance.option_data_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 48:
						instance.item_lock = ProtocolParser.ReadBool(stream);
						continue;
				}

				// Any other key goes through ReadKey. Field 0 is never valid, and other unknown
				// fields are skipped according to their wire type.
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
			// A field that runs past the end leaves Position beyond limit, and this is reported
			// instead of returning a half-read item.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Numbers and flags are always written; a null string, bytes or message is left out, and
		/// each list element gets its own key.
		/// </summary>
		public static void Serialize(Stream stream, Item instance)
		{
			// Zero and false are written too, so a serialized item is never empty: six one-byte
			// keys and six varints make at least 12 bytes.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.item_id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.item_data_id);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.level);
			stream.WriteByte(32);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.exp);
			stream.WriteByte(40);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.option_data_id);
			stream.WriteByte(48);
			ProtocolParser.WriteBool(stream, instance.item_lock);
		}

		public static byte[] SerializeToBytes(Item instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}

		public static void SerializeLengthDelimited(Stream stream, Item instance)
		{
			// The body is built first so that its length is known before the prefix is written.
			byte[] bytes = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
