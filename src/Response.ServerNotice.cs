/*
 * Reads a server notice from protocol buffer wire format into its six properties. The Deserialize
 * overloads all reach DeserializeLength, which matches one-byte keys for fields 1 to 6, rejects
 * field 0, skips anything else, and checks that it stopped exactly at the byte limit.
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
		/// The reading part of a server notice; its properties and writing are in Response.NoticesAndOptions.cs.
		/// </summary>
		public partial class ServerNotice
		{
			/// <summary>
			/// Title, content and url are length-delimited, with keys 2*8+2 = 18, 26 and 34; the
			/// other fields are varints, with keys 8, 40 and 48.
			/// </summary>
			public const int notice_typeFieldID = 1;
			public const int titleFieldID = 2;
			public const int contentFieldID = 3;
			public const int urlFieldID = 4;
			public const int remain_timeFieldID = 5;
			public const int activeFieldID = 6;

			public ServerNotice()
			{
			}

			public static ServerNotice Deserialize(Stream stream)
			{
				ServerNotice instance = new ServerNotice();
				Deserialize(stream, instance);
				return instance;
			}

			public static ServerNotice DeserializeLengthDelimited(Stream stream)
			{
				ServerNotice instance = new ServerNotice();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static ServerNotice DeserializeLength(Stream stream, int length)
			{
				ServerNotice instance = new ServerNotice();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static ServerNotice Deserialize(byte[] buffer)
			{
				ServerNotice instance = new ServerNotice();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The given instance is reused, so any property not present in the buffer keeps its
			/// prior value.
			/// </summary>
			public static ServerNotice Deserialize(byte[] buffer, ServerNotice instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static ServerNotice Deserialize(Stream stream, ServerNotice instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static ServerNotice DeserializeLengthDelimited(Stream stream, ServerNotice instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static ServerNotice DeserializeLength(Stream stream, int length, ServerNotice instance)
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
							// The enum cast does not check the value against the defined
							// NoticeType members, so an unlisted number from the input is stored
							// as it is.
							instance.notice_type = (NoticeType)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.title = ProtocolParser.ReadString(stream);
							continue;
						case 26:
							instance.content = ProtocolParser.ReadString(stream);
							continue;
						case 34:
							instance.url = ProtocolParser.ReadString(stream);
							continue;
						case 40:
							// Casting the 64-bit varint to long keeps every bit, so values of 2^63
							// and above read back as negative.
							instance.remain_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.active = ProtocolParser.ReadBool(stream);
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
				// The read throws here if the last field ran past the limit, even though the
				// instance already holds the fields read before it.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}
		}
	}
}
