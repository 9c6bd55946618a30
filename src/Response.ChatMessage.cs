/*
 * Converts a chat or guild log entry to and from the protocol buffers wire format. Every
 * Deserialize and DeserializeLengthDelimited overload reduces to DeserializeLength with a byte
 * count, and that method loops over keys until the count is used up. Serialize mirrors the
 * reader's split: it writes fixed key bytes for fields 1 to 15 and builds Key values for fields 16
 * to 18. SerializeLengthDelimited puts the length of the serialized body in front of it.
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
		/// One chat line or guild log entry. parsing_type picks the message template that
		/// parsing_string (tab-separated values) fills.
		/// </summary>
		[Serializable]
		public class ChatMessage
		{
			/// <summary>
			/// Field numbers also fix the key bytes used below. A one-byte key is number*8 + wire
			/// type, so ment (field 4, length-delimited) uses 34 and level (field 12, varint) uses
			/// 96.
			/// </summary>
			public const int chat_idFieldID = 1;
			public const int writer_idFieldID = 2;
			public const int writer_nameFieldID = 3;
			public const int mentFieldID = 4;
			public const int written_timeFieldID = 5;
			public const int parsing_typeFieldID = 6;
			public const int parsing_stringFieldID = 7;
			public const int guild_member_levelFieldID = 8;
			public const int leagueFieldID = 9;
			public const int leader_creature_data_idFieldID = 10;
			public const int creature_data_idFieldID = 11;
			public const int levelFieldID = 12;
			public const int duel_idFieldID = 13;
			public const int ladder_scoreFieldID = 14;
			public const int reward_ladder_scoreFieldID = 15;
			public const int opponent_nicknameFieldID = 16;
			public const int received_creature_countFieldID = 17;
			public const int deletedFieldID = 18;

			public long chat_id { get; set; }

			public int writer_id { get; set; }

			public string writer_name { get; set; }

			public string ment { get; set; }

			public long written_time { get; set; }

			public int parsing_type { get; set; }

			public string parsing_string { get; set; }

			public int guild_member_level { get; set; }

			public int league { get; set; }

			public int leader_creature_data_id { get; set; }

			public int creature_data_id { get; set; }

			public int level { get; set; }

			public long duel_id { get; set; }

			public int ladder_score { get; set; }

			public int reward_ladder_score { get; set; }

			public string opponent_nickname { get; set; }

			public int received_creature_count { get; set; }

			public bool deleted { get; set; }

			public ChatMessage()
			{
			}

			public static ChatMessage Deserialize(Stream stream)
			{
				ChatMessage instance = new ChatMessage();
				Deserialize(stream, instance);
				return instance;
			}

			public static ChatMessage DeserializeLengthDelimited(Stream stream)
			{
				ChatMessage instance = new ChatMessage();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static ChatMessage DeserializeLength(Stream stream, int length)
			{
				ChatMessage instance = new ChatMessage();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static ChatMessage Deserialize(byte[] buffer)
			{
				ChatMessage instance = new ChatMessage();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static ChatMessage Deserialize(byte[] buffer, ChatMessage instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static ChatMessage Deserialize(Stream stream, ChatMessage instance)
			{
				// This needs a stream that reports Length, so the byte-array overloads wrap their
				// buffer in a MemoryStream before calling it.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static ChatMessage DeserializeLengthDelimited(Stream stream, ChatMessage instance)
			{
				// Reads the varint length prefix; this is where a message written by
				// SerializeLengthDelimited is picked up again.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			/// <summary>
			/// Keys of fields 1 to 15 fit one byte and are matched directly; higher fields are matched
			/// by number after ReadKey. Repeated fields add one element per key; unknown fields are
			/// skipped.
			/// </summary>
			public static ChatMessage DeserializeLength(Stream stream, int length, ChatMessage instance)
			{
				// End of this message inside the stream; anything after it belongs to the caller.
				// A field absent from the data keeps the value the instance held before the call.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							// Both long fields travel as plain varints. A negative value becomes a
							// ten-byte varint and is restored by the cast back to long.
							instance.chat_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.writer_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 26:
							// A string field is a varint byte count followed by that many bytes of
							// text.
							instance.writer_name = ProtocolParser.ReadString(stream);
							continue;
						case 34:
							instance.ment = ProtocolParser.ReadString(stream);
							continue;
						case 40:
							instance.written_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.parsing_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 58:
							instance.parsing_string = ProtocolParser.ReadString(stream);
							continue;
						case 64:
							instance.guild_member_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 72:
							instance.league = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 80:
							instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 88:
							instance.creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 96:
							instance.level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 104:
							instance.duel_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 112:
							instance.ladder_score = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 120:
							instance.reward_ladder_score = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Example: opponent_nickname is field 16 with wire type 2, so its key is
					// 16*8+2 = 130, written as the two varint bytes 0x82 0x01. The first byte
					// matches no case above, so ReadKey consumes the second byte and yields field
					// 16. Fields 17 and 18 arrive the same way, as 0x88 0x01 and 0x90 0x01.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
						case opponent_nicknameFieldID:
							instance.opponent_nickname = ProtocolParser.ReadString(stream);
							continue;
						case received_creature_countFieldID:
							instance.received_creature_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case deletedFieldID:
							instance.deleted = ProtocolParser.ReadBool(stream);
							continue;

						default:
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// Thrown when the last value read ran past limit, for example a string whose
				// length reaches beyond the message.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, ChatMessage instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.chat_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.writer_id);
				if (instance.writer_name != null)
				{
					stream.WriteByte(26);
					ProtocolParser.WriteString(stream, instance.writer_name);
				}
				if (instance.ment != null)
				{
					stream.WriteByte(34);
					ProtocolParser.WriteString(stream, instance.ment);
				}
				// written_time is sent as a varint of its raw long value; the code applies no unit
				// or offset.
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.written_time);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.parsing_type);
				if (instance.parsing_string != null)
				{
					stream.WriteByte(58);
					ProtocolParser.WriteString(stream, instance.parsing_string);
				}
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_member_level);
				stream.WriteByte(72);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
				stream.WriteByte(80);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
				stream.WriteByte(88);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_data_id);
				stream.WriteByte(96);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.level);
				stream.WriteByte(104);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.duel_id);
				stream.WriteByte(112);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_score);
				stream.WriteByte(120);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_ladder_score);
				if (instance.opponent_nickname != null)
				{
					// Field 16 no longer fits a one-byte key, so WriteKey encodes the key from the
					// field number and wire type. This produces the 0x82 0x01 that the reader
					// expects.
					ProtocolParser.WriteKey(stream, new Key(opponent_nicknameFieldID, Wire.LengthDelimited));
					ProtocolParser.WriteString(stream, instance.opponent_nickname);
				}
				// received_creature_count and deleted are written even when zero or false, the
				// same as the other numeric fields.
				ProtocolParser.WriteKey(stream, new Key(received_creature_countFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.received_creature_count);
				ProtocolParser.WriteKey(stream, new Key(deletedFieldID, Wire.Varint));
				ProtocolParser.WriteBool(stream, instance.deleted);
			}

			public static byte[] SerializeToBytes(ChatMessage instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, ChatMessage instance)
			{
				// The body is serialized to an array first because its length must come before it;
				// a 300-byte body gets the prefix 0xAC 0x02.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
