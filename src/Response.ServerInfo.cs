/*
 * Carries server connection details in protocol buffer wire format: a user id, a host string, a
 * port and a flag, all read and written through ProtocolParser. All Deserialize overloads funnel
 * into DeserializeLength, which stops at a computed byte limit and overwrites only the fields
 * present in the input. Serialize writes the four fields back in field-number order.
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
		/// Where to connect next (game, chat or arena server) and, from the login server, the
		/// user's id and whether the account already has a user.
		/// </summary>
		[Serializable]
		public class ServerInfo
		{
			/// <summary>
			/// Key bytes below are the field number times eight plus the wire type: server_ip is
			/// 2*8+2 = 18 and has_user_info is 4*8+0 = 32.
			/// </summary>
			public const int user_idFieldID = 1;
			public const int server_ipFieldID = 2;
			public const int server_portFieldID = 3;
			public const int has_user_infoFieldID = 4;

			public int user_id { get; set; }

			public string server_ip { get; set; }

			public int server_port { get; set; }

			public bool has_user_info { get; set; }

			public ServerInfo()
			{
			}

			public static ServerInfo Deserialize(Stream stream)
			{
				ServerInfo instance = new ServerInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static ServerInfo DeserializeLengthDelimited(Stream stream)
			{
				ServerInfo instance = new ServerInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static ServerInfo DeserializeLength(Stream stream, int length)
			{
				ServerInfo instance = new ServerInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static ServerInfo Deserialize(byte[] buffer)
			{
				ServerInfo instance = new ServerInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static ServerInfo Deserialize(byte[] buffer, ServerInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static ServerInfo Deserialize(Stream stream, ServerInfo instance)
			{
				// For a MemoryStream built from a byte array, Position starts at 0, so the whole
				// buffer is taken as this one message.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static ServerInfo DeserializeLengthDelimited(Stream stream, ServerInfo instance)
			{
				// The uint prefix is cast to int. A prefix of 2^31 or more turns negative, which
				// puts limit below Position, so the loop is skipped and the limit check throws.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static ServerInfo DeserializeLength(Stream stream, int length, ServerInfo instance)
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
							instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							// A later occurrence of the same key overwrites an earlier one, so the
							// last server_ip in the input wins.
							instance.server_ip = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.server_port = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.has_user_info = ProtocolParser.ReadBool(stream);
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							// Field number 0 never appears in valid protocol buffer input, so a
							// key decoding to 0 means the reader has lost its place.
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// Reaching limit exactly is the only normal exit; ending past it means the last
				// field overran the given length.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, ServerInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				// A null server_ip writes nothing, so a fresh reader leaves it null. An empty
				// string is still written, as key 18 and length 0.
				if (instance.server_ip != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.server_ip);
				}
				stream.WriteByte(24);
				// A port of 8080 is written as key 24 followed by the varint bytes 0x90 0x3F (16 +
				// 63*128).
				ProtocolParser.WriteUInt64(stream, (ulong)instance.server_port);
				stream.WriteByte(32);
				ProtocolParser.WriteBool(stream, instance.has_user_info);
			}

			public static byte[] SerializeToBytes(ServerInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, ServerInfo instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				// The length prefix counts only the body bytes, not its own varint bytes.
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
