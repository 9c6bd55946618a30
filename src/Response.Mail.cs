/*
 * Reads and writes one mail as a Protocol Buffers message through ProtocolParser. Every reading
 * overload ends in DeserializeLength, which walks keys up to a byte limit and fills the
 * properties. Every writing overload ends in Serialize, which emits the fields in field order. The
 * length-delimited forms add or read a varint byte count before the body, so one message can sit
 * among others in a stream.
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
		/// One mail. date is its age in seconds, -1 for a mail that does not expire; item_type and
		/// item_value are the attached rewards, matched by index.
		/// </summary>
		[Serializable]
		public class Mail
		{
			/// <summary>
			/// Each id times eight, plus the wire type, gives the key byte matched below: title's
			/// id 3 with wire type 2 gives 26, and date's id 5 with wire type 0 gives 40.
			/// </summary>
			public const int mail_idFieldID = 1;
			public const int typeFieldID = 2;
			public const int titleFieldID = 3;
			public const int contentFieldID = 4;
			public const int dateFieldID = 5;
			public const int item_typeFieldID = 6;
			public const int item_valueFieldID = 7;

			public long mail_id { get; set; }

			public int type { get; set; }

			public string title { get; set; }

			public string content { get; set; }

			public long date { get; set; }

			public List<int> item_type { get; set; }

			public List<int> item_value { get; set; }

			/// <summary>
			/// The lists start empty rather than null, so the reader can append to them without a
			/// null check.
			/// </summary>
			public Mail()
			{
				item_type = new List<int>();
				item_value = new List<int>();
			}

			public static Mail Deserialize(Stream stream)
			{
				Mail instance = new Mail();
				Deserialize(stream, instance);
				return instance;
			}

			public static Mail DeserializeLengthDelimited(Stream stream)
			{
				Mail instance = new Mail();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static Mail DeserializeLength(Stream stream, int length)
			{
				Mail instance = new Mail();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static Mail Deserialize(byte[] buffer)
			{
				Mail instance = new Mail();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// When an instance is reused, new item_type and item_value values are appended after
			/// its old elements, and a scalar field is overwritten only if the buffer holds it.
			/// </summary>
			public static Mail Deserialize(byte[] buffer, Mail instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static Mail Deserialize(Stream stream, Mail instance)
			{
				// stream.Length only works on a stream that supports seeking; on one that does
				// not, this call throws before anything is read.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static Mail DeserializeLengthDelimited(Stream stream, Mail instance)
			{
				// The prefix is a varint, so a 300-byte body is announced by the two bytes 0xAC
				// 0x02.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static Mail DeserializeLength(Stream stream, int length, Mail instance)
			{
				// limit is an absolute position. A value that runs past it leaves Position beyond
				// limit, which ends the loop, and the check after the loop then throws.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.mail_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.type = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 26:
							instance.title = ProtocolParser.ReadString(stream);
							continue;
						case 34:
							instance.content = ProtocolParser.ReadString(stream);
							continue;
						case 40:
							instance.date = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.item_type.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case 56:
							instance.item_value.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
					}

					// Any other byte is decoded as a full key. For example, field 6 sent with wire
					// type 2 (key 50) arrives here and is skipped like an unknown field.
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
			public static void Serialize(Stream stream, Mail instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.mail_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.type);
				if (instance.title != null)
				{
					stream.WriteByte(26);
					ProtocolParser.WriteString(stream, instance.title);
				}
				if (instance.content != null)
				{
					stream.WriteByte(34);
					ProtocolParser.WriteString(stream, instance.content);
				}
				stream.WriteByte(40);
				// A negative long cast to ulong keeps its bits, so a date of -1 goes out as a
				// ten-byte varint and reads back as -1 through the long cast in the reader.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.date);
				if (instance.item_type != null)
				{
					foreach (int item in instance.item_type)
					{
						stream.WriteByte(48);
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				if (instance.item_value != null)
				{
					foreach (int item in instance.item_value)
					{
						stream.WriteByte(56);
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
			}

			public static byte[] SerializeToBytes(Mail instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			/// <summary>
			/// The body is first built in a separate buffer, because its length must be written
			/// ahead of it and is not known until it has been serialized.
			/// </summary>
			public static void SerializeLengthDelimited(Stream stream, Mail instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
