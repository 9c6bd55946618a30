/*
 * Holds a guest account's user id, nickname and rank, and moves them to and from protocol buffer
 * bytes. Reads go through DeserializeLength, bounded by the rest of the stream, a given length or
 * a varint length prefix. Writes go through Serialize and its byte-array and length-prefixed
 * wrappers. The nickname is the only reference field, so it is the only one that can come back
 * null when the message lacks it.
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
		/// The guest account found by a migration code.
		/// </summary>
		[Serializable]
		public class Guest
		{
			public const int user_idFieldID = 1;
			public const int nicknameFieldID = 2;
			public const int rankFieldID = 3;

			public int user_id { get; set; }

			public string nickname { get; set; }

			public int rank { get; set; }

			/// <summary>
			/// nickname starts null and stays null after decoding if key 18 never appears.
			/// </summary>
			public Guest()
			{
			}

			public static Guest Deserialize(Stream stream)
			{
				Guest instance = new Guest();
				Deserialize(stream, instance);
				return instance;
			}

			public static Guest DeserializeLengthDelimited(Stream stream)
			{
				Guest instance = new Guest();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static Guest DeserializeLength(Stream stream, int length)
			{
				Guest instance = new Guest();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static Guest Deserialize(byte[] buffer)
			{
				Guest instance = new Guest();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static Guest Deserialize(byte[] buffer, Guest instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static Guest Deserialize(Stream stream, Guest instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static Guest DeserializeLengthDelimited(Stream stream, Guest instance)
			{
				// Reads the varint byte count that SerializeLengthDelimited writes, then decodes
				// exactly that many bytes.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static Guest DeserializeLength(Stream stream, int length, Guest instance)
			{
				// An absolute end position, so reading stops at this message's end even inside a
				// larger stream.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// 18 is field 2 with wire type 2 (2*8+2), a length-prefixed string. 8 and 24
					// are the varint fields 1 and 3.
					switch (keyByte)
					{
						case 8:
							instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.nickname = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.rank = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Keys outside the fast cases are parsed here. Field 0 throws, and anything
					// else is skipped by wire type.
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
				// A value that straddled the limit leaves Position past it, and this check raises
				// that as an error.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, Guest instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				// Because a null nickname is not written, a decoded copy has no key 18 and its
				// nickname stays null.
				if (instance.nickname != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
			}

			public static byte[] SerializeToBytes(Guest instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, Guest instance)
			{
				// The length prefix needs the body's size, so the body is serialized into a buffer
				// first.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
