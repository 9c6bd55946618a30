/*
 * Converts another player's profile, fifteen scalar fields plus a list of Creature messages, to
 * and from protocol buffer wire format. Every Deserialize overload ends in DeserializeLength,
 * which overwrites any scalars present in the input and appends each creature it reads to
 * creature_list. Serialize writes the scalars in field order, skips null strings, then writes one
 * keyed, length-prefixed entry per creature, passing the creature bytes to Creature's own methods.
 * The empty list made in the constructor is what lets reading append without a null check.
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
		/// Another user's profile, as shown in user info and the league ranking; creature_list is
		/// their deck, leader first.
		/// </summary>
		[Serializable]
		public class UserInfo
		{
			/// <summary>
			/// Scalar keys are field*8 + wire type, for example guild_name 10*8+2 = 82.
			/// creature_list, field 16 length-delimited, has key 16*8+2 = 130, which is written as
			/// the two varint bytes 0x82 0x01.
			/// </summary>
			public const int user_idFieldID = 1;
			public const int nicknameFieldID = 2;
			public const int rankFieldID = 3;
			public const int rankingFieldID = 4;
			public const int leagueFieldID = 5;
			public const int ladder_scoreFieldID = 6;
			public const int winFieldID = 7;
			public const int loseFieldID = 8;
			public const int leader_creature_data_idFieldID = 9;
			public const int guild_nameFieldID = 10;
			public const int guild_markFieldID = 11;
			public const int guild_levelFieldID = 12;
			public const int guild_member_countFieldID = 13;
			public const int is_friendFieldID = 14;
			public const int is_onlineFieldID = 15;
			public const int creature_listFieldID = 16;

			public int user_id { get; set; }

			public string nickname { get; set; }

			public int rank { get; set; }

			public int ranking { get; set; }

			public int league { get; set; }

			public int ladder_score { get; set; }

			public int win { get; set; }

			public int lose { get; set; }

			public int leader_creature_data_id { get; set; }

			public string guild_name { get; set; }

			public int guild_mark { get; set; }

			public int guild_level { get; set; }

			public int guild_member_count { get; set; }

			public bool is_friend { get; set; }

			public bool is_online { get; set; }

			/// <summary>
			/// The list is never cleared while reading, so reading into an instance that already
			/// holds creatures adds to them.
			/// </summary>
			public List<Creature> creature_list { get; set; }

			public UserInfo()
			{
				// The list must exist before DeserializeLength adds to it. A caller who sets
				// creature_list to null and then reads input containing field 16 into that
				// instance gets a NullReferenceException.
				creature_list = new List<Creature>();
			}

			public static UserInfo Deserialize(Stream stream)
			{
				UserInfo instance = new UserInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static UserInfo DeserializeLengthDelimited(Stream stream)
			{
				UserInfo instance = new UserInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static UserInfo DeserializeLength(Stream stream, int length)
			{
				UserInfo instance = new UserInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static UserInfo Deserialize(byte[] buffer)
			{
				UserInfo instance = new UserInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static UserInfo Deserialize(byte[] buffer, UserInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static UserInfo Deserialize(Stream stream, UserInfo instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static UserInfo DeserializeLengthDelimited(Stream stream, UserInfo instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			/// <summary>
			/// Keys of fields 1 to 15 fit one byte and are matched directly; higher fields are matched
			/// by number after ReadKey. Repeated fields add one element per key; unknown fields are
			/// skipped.
			/// </summary>
			public static UserInfo DeserializeLength(Stream stream, int length, UserInfo instance)
			{
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// The first byte of the field-16 key, 0x82 = 130, matches no case here; case
					// 82 is guild_name's full key.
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
						case 32:
							instance.ranking = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.league = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							instance.ladder_score = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.win = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 64:
							instance.lose = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 72:
							instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 82:
							instance.guild_name = ProtocolParser.ReadString(stream);
							continue;
						case 88:
							instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 96:
							instance.guild_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 104:
							instance.guild_member_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 112:
							instance.is_friend = ProtocolParser.ReadBool(stream);
							continue;
						case 120:
							instance.is_online = ProtocolParser.ReadBool(stream);
							continue;
					}

					// For the key bytes 0x82 0x01, ReadKey combines them into 130 and returns
					// field 16 with wire type 2.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
						case creature_listFieldID:
							// Each creature is its own length-prefixed nested message, so three
							// creatures arrive as three separate field-16 entries. They are added
							// in the order read, which keeps the sender's order.
							instance.creature_list.Add(Creature.DeserializeLengthDelimited(stream));
							continue;

						default:
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// The check also covers a nested creature whose stated length ran past this
				// message's end.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, UserInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
				if (instance.nickname != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.nickname);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ranking);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
				stream.WriteByte(48);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_score);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.win);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.lose);
				stream.WriteByte(72);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
				// A null guild_name writes nothing, and a fresh reader leaves it null.
				if (instance.guild_name != null)
				{
					stream.WriteByte(82);
					ProtocolParser.WriteString(stream, instance.guild_name);
				}
				stream.WriteByte(88);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_mark);
				stream.WriteByte(96);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_level);
				stream.WriteByte(104);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_member_count);
				// is_friend and is_online use keys 112 and 120, the last single-byte keys, since
				// 15*8 = 120.
				stream.WriteByte(112);
				ProtocolParser.WriteBool(stream, instance.is_friend);
				stream.WriteByte(120);
				ProtocolParser.WriteBool(stream, instance.is_online);
				// A null creature_list and an empty one both write no field 16, so both read back
				// as an empty list on a fresh instance.
				if (instance.creature_list != null)
				{
					foreach (Creature item in instance.creature_list)
					{
						// The key is written before every element, matching the reader, which adds
						// one creature per field-16 key.
						ProtocolParser.WriteKey(stream, new Key(creature_listFieldID, Wire.LengthDelimited));
						// SerializeLengthDelimited is used rather than Serialize so each creature
						// carries the byte count the reader needs to find where it stops.
						Creature.SerializeLengthDelimited(stream, item);
					}
				}
			}

			public static byte[] SerializeToBytes(UserInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, UserInfo instance)
			{
				// The whole body, creatures included, is built before the prefix, since its length
				// depends on every nested creature.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
