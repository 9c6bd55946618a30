/*
 * Converts a package popup and its list of product entries to and from protocol-buffer bytes.
 * Reading funnels through DeserializeLength, which fills scalar fields directly and hands each
 * field-7 entry to PopupReward's length-delimited reader. Writing mirrors this, asking PopupReward
 * to write each entry with its own length prefix. The buffer overloads wrap the array in a
 * MemoryStream, and the length-delimited forms add or expect a varint byte count before the body.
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
		/// A package popup shown after login: where it shows (popup_type), its banner url, how often
		/// (the periods), when it was last bought and its products.
		/// </summary>
		[Serializable]
		public class PopupInfo
		{
			public const int event_idFieldID = 1;
			public const int popup_typeFieldID = 2;
			public const int urlFieldID = 3;
			public const int first_periodFieldID = 4;
			public const int second_periodFieldID = 5;
			public const int last_purchased_timeFieldID = 6;
			public const int popup_item_listFieldID = 7;

			public int event_id { get; set; }

			public int popup_type { get; set; }

			public string url { get; set; }

			public int first_period { get; set; }

			public int second_period { get; set; }

			public long last_purchased_time { get; set; }

			public List<PopupReward> popup_item_list { get; set; }

			public PopupInfo()
			{
				// The list is created up front so the reader can append field-7 entries without a
				// null check.
				popup_item_list = new List<PopupReward>();
			}

			public static PopupInfo Deserialize(Stream stream)
			{
				PopupInfo instance = new PopupInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static PopupInfo DeserializeLengthDelimited(Stream stream)
			{
				PopupInfo instance = new PopupInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static PopupInfo DeserializeLength(Stream stream, int length)
			{
				PopupInfo instance = new PopupInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static PopupInfo Deserialize(byte[] buffer)
			{
				PopupInfo instance = new PopupInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Entries are appended, not replaced, so an instance that already holds entries keeps
			/// them and gains the decoded ones.
			/// </summary>
			public static PopupInfo Deserialize(byte[] buffer, PopupInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static PopupInfo Deserialize(Stream stream, PopupInfo instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static PopupInfo DeserializeLengthDelimited(Stream stream, PopupInfo instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static PopupInfo DeserializeLength(Stream stream, int length, PopupInfo instance)
			{
				// Absolute end position of this message; for example, position 4 with length 50
				// stops reading at 54.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// Keys 8, 16, 32, 40 and 48 are varint fields 1, 2, 4, 5 and 6. Key 26 is
					// field 3 as a string (3*8+2), and key 58 is field 7 as an embedded message
					// (7*8+2).
					switch (keyByte)
					{
						case 8:
							instance.event_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.popup_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 26:
							instance.url = ProtocolParser.ReadString(stream);
							continue;
						case 32:
							instance.first_period = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.second_period = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							// last_purchased_time keeps all 64 bits, while the other number fields
							// are narrowed to int.
							instance.last_purchased_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 58:
							// Each entry reads its own length prefix and stops there, so this loop
							// resumes at the key that follows the entry.
							instance.popup_item_list.Add(PopupReward.DeserializeLengthDelimited(stream));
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
				// Reached when a value extended past the limit, leaving the position beyond it.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, PopupInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.event_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.popup_type);
				if (instance.url != null)
				{
					stream.WriteByte(26);
					ProtocolParser.WriteString(stream, instance.url);
				}
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.first_period);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.second_period);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.last_purchased_time);
				// A null list and an empty list both write nothing, and both read back as an empty
				// list.
				if (instance.popup_item_list != null)
				{
					foreach (PopupReward item in instance.popup_item_list)
					{
						stream.WriteByte(58);
						PopupReward.SerializeLengthDelimited(stream, item);
					}
				}
			}

			public static byte[] SerializeToBytes(PopupInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, PopupInfo instance)
			{
				// The body is serialized to a buffer first so its byte count can be written ahead
				// of it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
