/*
 * Defines protocol buffer message classes nested in Response, and converts them to and from the
 * protobuf wire format using the ProtocolParser varint and key helpers. Each class pairs static
 * readers with static writers. The readers come in three forms: read to the end of the stream,
 * read a varint length prefix and then that many bytes, or read a length given by the caller. The
 * writers are Serialize, SerializeToBytes and SerializeLengthDelimited. Readers fill an instance
 * in place: scalars are overwritten, nested messages are merged into any existing object, and
 * repeated values are appended. Reward embeds Creature and Item by serializing each into a scratch
 * buffer first, so its byte length can be written ahead of it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	public partial class Response
	{
		[Serializable]
		public partial class MyInfo
		{
			/// <summary>
			/// Protocol buffer field numbers for MyInfo. A field's key on the wire is (number
			/// &lt;&lt; 3) | wire type as a varint, so numbers 1 to 15 fit in one key byte and 16
			/// and above need two. Some numbers, such as 36 to 39, are not assigned here.
			/// </summary>
			public const int emptyFieldID = 1;

			public const int nicknameFieldID = 2;

			public const int rankFieldID = 3;

			public const int expFieldID = 4;

			public const int goldFieldID = 5;

			public const int gemFieldID = 6;

			public const int selected_deck_idFieldID = 7;

			public const int dungeon_progress_indexFieldID = 8;

			public const int new_dungeonFieldID = 9;

			public const int action_pointFieldID = 10;

			public const int action_point_timeFieldID = 11;

			public const int battle_pointFieldID = 12;

			public const int battle_point_timeFieldID = 13;

			public const int creature_pointFieldID = 14;

			public const int inventory_sizeFieldID = 15;

			public const int item_inventory_size_weaponFieldID = 16;

			public const int item_inventory_size_protectionFieldID = 17;

			public const int item_inventory_size_accessoryFieldID = 18;

			public const int item_inventory_size_runeFieldID = 19;

			public const int guild_idFieldID = 20;

			public const int guild_pointFieldID = 21;

			public const int requested_creature_idFieldID = 22;

			public const int requested_creature_timeFieldID = 23;

			public const int raid_pointFieldID = 24;

			public const int free_seasonFieldID = 25;

			public const int season_start_timeFieldID = 26;

			public const int season_remain_timeFieldID = 27;

			public const int successive_victories_countFieldID = 28;

			public const int battle_field_noFieldID = 29;

			public const int leagueFieldID = 30;

			public const int ladder_scoreFieldID = 31;

			public const int winFieldID = 32;

			public const int loseFieldID = 33;

			public const int is_pvpFieldID = 34;

			public const int rental_rewardFieldID = 35;

			public const int creature_listFieldID = 40;

			public const int decksFieldID = 41;

			public const int has_achievement_rewardFieldID = 44;

			public const int clear_tutorialFieldID = 45;

			public const int vip_gradeFieldID = 46;

			public const int vip_pointFieldID = 47;

			public const int free_cp_gacha_countFieldID = 48;

			public const int monthly_item_remain_daysFieldID = 50;

			public const int received_monthly_item_rewardFieldID = 51;

			public const int comeback_item_daysFieldID = 52;

			public const int received_comeback_item_rewardFieldID = 53;

			public const int attendance_daysFieldID = 56;

			public const int creature_max_levelFieldID = 57;

			public const int today_first_loginFieldID = 58;

			public const int attendance_data_idFieldID = 59;

			public const int region_rewardFieldID = 60;

			public const int start_item_daysFieldID = 61;

			public const int received_start_item_rewardFieldID = 62;

			public const int welcome_reward_daysFieldID = 63;

			public const int daily_rouletteFieldID = 66;

			public const int sweep_ticketFieldID = 67;

			public const int has_quest_rewardFieldID = 70;

			public const int has_event_quest_rewardFieldID = 71;

			public const int star_progressFieldID = 73;

			public const int star_dungeon_idsFieldID = 74;

			public const int star_countFieldID = 75;

			public const int hard_progress_indexFieldID = 76;

			public const int tokenFieldID = 77;

			public const int new_hard_dungeonFieldID = 78;

			public const int recommended_countFieldID = 80;

			public const int is_recommendedFieldID = 81;

			public const int has_guild_quest_rewardFieldID = 82;

			public const int hell_progress_indexFieldID = 90;

			public const int crystalFieldID = 91;

			public const int new_hell_dungeonFieldID = 92;

			public const int advent_pointFieldID = 93;

			public MyInfo()
			{
			}

			/// <summary>
			/// Reads a fresh MyInfo from the current position up to the end of the stream by
			/// delegating to the two-argument stream overload.
			/// </summary>
			public static MyInfo Deserialize(Stream stream)
			{
				MyInfo instance = new MyInfo ();
				Deserialize (stream, instance);
				return instance;
			}

			/// <summary>
			/// Builds a new MyInfo and hands it to the overload that first reads a varint byte
			/// count, so only that many bytes are consumed.
			/// </summary>
			public static MyInfo DeserializeLengthDelimited(Stream stream)
			{
				MyInfo instance = new MyInfo ();
				DeserializeLengthDelimited (stream, instance);
				return instance;
			}

			/// <summary>
			/// Same as above, but the byte count comes from the caller instead of from a prefix in
			/// the stream.
			/// </summary>
			public static MyInfo DeserializeLength(Stream stream, int length)
			{
				MyInfo instance = new MyInfo ();
				DeserializeLength (stream, length, instance);
				return instance;
			}

			/// <summary>
			/// Wraps the whole array in a MemoryStream, so the message is taken to span every byte
			/// of the buffer; the stream is disposed once parsing returns.
			/// </summary>
			public static MyInfo Deserialize(byte[] buffer)
			{
				MyInfo instance = new MyInfo ();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Parses into the caller's instance rather than a new one, so fields already set stay
			/// unless the buffer overwrites them. The same instance is returned for chaining.
			/// </summary>
			public static MyInfo Deserialize(byte[] buffer, MyInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}
		}

		/// <summary>
		/// Message with three integer fields (numbers 1 to 3), all encoded as varints.
		/// </summary>
		[Serializable]
		public class Achievement
		{
			public const int func_noFieldID = 1;

			public const int tierFieldID = 2;

			public const int valueFieldID = 3;

			public Achievement()
			{
			}

			/// <summary>
			/// Parses until ReadByte returns -1, so the stream must hold exactly one message with
			/// nothing after it. Trailing bytes would be read as more fields.
			/// </summary>
			public static Achievement Deserialize(Stream stream)
			{
				Achievement instance = new Achievement ();
				Deserialize (stream, instance);
				return instance;
			}

			public static Achievement DeserializeLengthDelimited(Stream stream)
			{
				Achievement instance = new Achievement ();
				DeserializeLengthDelimited (stream, instance);
				return instance;
			}

			public static Achievement DeserializeLength(Stream stream, int length)
			{
				Achievement instance = new Achievement ();
				DeserializeLength (stream, length, instance);
				return instance;
			}

			public static Achievement Deserialize(byte[] buffer)
			{
				Achievement instance = new Achievement ();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static Achievement Deserialize(byte[] buffer, Achievement instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Merges fields into instance until the end of the stream. A field that appears twice
			/// keeps its last value, and an empty stream returns the instance unchanged.
			/// </summary>
			public static Achievement Deserialize(Stream stream, Achievement instance)
			{
				while (true)
				{
					// End of stream is the normal way out of this overload, because the message
					// has no length of its own here.
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					// Fast path: a key under 128 is a single varint byte, so the common tags are
					// matched directly. 8, 16 and 24 are fields 1, 2 and 3 with wire type 0
					// (varint), for example 8 = (1 << 3) | 0.
					switch (keyByte)
					{
						case 8:
							// Negative ints are written sign-extended to 64 bits, and the cast
							// back truncates them. For example, -1 is stored as 0xFFFFFFFFFFFFFFFF
							// and reads back as -1.
							instance.func_no = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.tier = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.value = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Any key not matched above is decoded in full, which also handles keys that
					// span several bytes or carry another wire type.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						// A field number of 0 is never valid in protobuf. It usually means the
						// reader has lost its place, so parsing stops with an exception instead of
						// skipping.
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							// Unknown fields are skipped according to their wire type, so newer
							// senders with extra fields can still be read.
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Reads a varint byte count, then parses fields until the stream position reaches
			/// start plus count. The stream must support Position, so it must be seekable or at
			/// least track its position.
			/// </summary>
			public static Achievement DeserializeLengthDelimited(Stream stream, Achievement instance)
			{
				// The prefix is read before the limit is computed, so the limit counts bytes after
				// the prefix. For example, a prefix of 6 read at position 10 leaves Position at 11
				// and sets the limit to 17.
				long limit = ProtocolParser.ReadUInt32(stream);
				limit += stream.Position;
				while (true)
				{
					// Landing exactly on the limit ends the message. Passing it means a field ran
					// across the boundary, which is reported instead of silently eating the next
					// message's bytes.
					if (stream.Position >= limit)
					{
						if (stream.Position == limit)
							break;
						else throw new System.InvalidOperationException("Read past max limit");
					}
					int keyByte = stream.ReadByte();
					// Unlike the unbounded reader, running out of data here is an error, because
					// the prefix promised more bytes.
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.func_no = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.tier = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.value = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Same bounded loop as the length-delimited reader, but the caller already knows the
			/// length, for example from an outer key it has parsed, so no prefix is read.
			/// </summary>
			public static Achievement DeserializeLength(Stream stream, int length, Achievement instance)
			{
				// A length of 0 makes the limit equal the current position, so the loop exits at
				// once and nothing is read.
				long limit = stream.Position + length;
				while (true)
				{
					if (stream.Position >= limit)
					{
						if (stream.Position == limit)
							break;
						else throw new System.InvalidOperationException("Read past max limit");
					}
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.func_no = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.tier = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.value = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Writes all three fields every time, even when they are 0, each as its one-byte key
			/// followed by a varint. For example, func_no 1, tier 2 and value 3 produce 08 01 10 02
			/// 18 03.
			/// </summary>
			public static void Serialize(Stream stream, Achievement instance)
			{
				using (MemoryStream versionStream = new MemoryStream(0))
				{
					stream.WriteByte(8);
					// The ulong cast sign-extends negatives, so a negative value always takes the
					// full 10-byte varint.
					ProtocolParser.WriteUInt64(stream, (ulong)instance.func_no);
					stream.WriteByte(16);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.tier);
					stream.WriteByte(24);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.value);
				}
			}

			/// <summary>
			/// Serializes into a growable MemoryStream and copies out exactly the written bytes
			/// with ToArray.
			/// </summary>
			public static byte[] SerializeToBytes(Achievement instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			/// <summary>
			/// The body is built in full first, because its length has to be written as a varint
			/// before it. Using the example above, the output is 06 08 01 10 02 18 03.
			/// </summary>
			public static void SerializeLengthDelimited(Stream stream, Achievement instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}

			/// <summary>
			/// Fields default to 0, which is also what Serialize writes when a field was never set.
			/// </summary>
			public int func_no
			{
				get;
				set;
			}

			public int tier
			{
				get;
				set;
			}

			public int value
			{
				get;
				set;
			}
		}

		public partial class Deck
		{
			public int deck_id
			{
				get;
				set;
			}

			public int creature1_id
			{
				get;
				set;
			}

			public int creature2_id
			{
				get;
				set;
			}

			public int creature3_id
			{
				get;
				set;
			}

			public int creature4_id
			{
				get;
				set;
			}

			/// <summary>
			/// Writes a varint length prefix followed by the bytes from SerializeToBytes, in the
			/// same layout that length-delimited readers expect.
			/// </summary>
			public static void SerializeLengthDelimited(Stream stream, Deck instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		/// <summary>
		/// Message with varint fields type (1), value (2) and expansion_return_gem (5), plus
		/// optional embedded Creature (3) and Item (4) messages.
		/// </summary>
		[Serializable]
		public class Reward
		{
			public const int typeFieldID = 1;

			public const int valueFieldID = 2;

			public const int creatureFieldID = 3;

			public const int itemFieldID = 4;

			public const int expansion_return_gemFieldID = 5;

			public Reward()
			{
			}

			public static Reward Deserialize(Stream stream)
			{
				Reward instance = new Reward ();
				Deserialize (stream, instance);
				return instance;
			}

			public static Reward DeserializeLengthDelimited(Stream stream)
			{
				Reward instance = new Reward ();
				DeserializeLengthDelimited (stream, instance);
				return instance;
			}

			public static Reward DeserializeLength(Stream stream, int length)
			{
				Reward instance = new Reward ();
				DeserializeLength (stream, length, instance);
				return instance;
			}

			public static Reward Deserialize(byte[] buffer)
			{
				Reward instance = new Reward ();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static Reward Deserialize(byte[] buffer, Reward instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Reads Reward fields until the end of the stream. Embedded messages are read with
			/// their own length prefix, so they stop at their boundary and do not consume the rest
			/// of the Reward.
			/// </summary>
			public static Reward Deserialize(Stream stream, Reward instance)
			{
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.value = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						// 26 is field 3 with wire type 2, length-delimited: (3 << 3) | 2.
						case 26:
							// If a creature already exists it is merged into instead of replaced,
							// so a repeated field 3 combines both encodings.
							if (instance.creature == null)
								instance.creature = Creature.DeserializeLengthDelimited(stream);
							else
								Creature.DeserializeLengthDelimited(stream, instance.creature);
							continue;

						// 34 is field 4, length-delimited, and is handled like the creature case.
						case 34:
							if (instance.item == null)
								instance.item = Item.DeserializeLengthDelimited(stream);
							else
								Item.DeserializeLengthDelimited(stream, instance.item);
							continue;

						case 40:
							// 40 is field 5 with wire type 0 (varint).
							instance.expansion_return_gem = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Bounded reader for Reward. Nested Creature and Item reads advance Position past
			/// their own bytes, and the limit check then verifies that the outer message ends
			/// exactly at its prefix.
			/// </summary>
			public static Reward DeserializeLengthDelimited(Stream stream, Reward instance)
			{
				long limit = ProtocolParser.ReadUInt32(stream);
				limit += stream.Position;
				while (true)
				{
					if (stream.Position >= limit)
					{
						if (stream.Position == limit)
							break;
						else throw new System.InvalidOperationException("Read past max limit");
					}
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.value = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 26:
							if (instance.creature == null)
								instance.creature = Creature.DeserializeLengthDelimited(stream);
							else
								Creature.DeserializeLengthDelimited(stream, instance.creature);
							continue;

						case 34:
							if (instance.item == null)
								instance.item = Item.DeserializeLengthDelimited(stream);
							else
								Item.DeserializeLengthDelimited(stream, instance.item);
							continue;

						case 40:
							instance.expansion_return_gem = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Bounded by a caller-given length. A nested message that overruns the outer length
			/// shows up as Position past the limit on the next pass.
			/// </summary>
			public static Reward DeserializeLength(Stream stream, int length, Reward instance)
			{
				long limit = stream.Position + length;
				while (true)
				{
					if (stream.Position >= limit)
					{
						if (stream.Position == limit)
							break;
						else throw new System.InvalidOperationException("Read past max limit");
					}
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.value = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 26:
							if (instance.creature == null)
								instance.creature = Creature.DeserializeLengthDelimited(stream);
							else
								Creature.DeserializeLengthDelimited(stream, instance.creature);
							continue;

						case 34:
							if (instance.item == null)
								instance.item = Item.DeserializeLengthDelimited(stream);
							else
								Item.DeserializeLengthDelimited(stream, instance.item);
							continue;

						case 40:
							instance.expansion_return_gem = (int)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Always writes type, value and expansion_return_gem, and writes creature and item
			/// only when they are non-null. With type 1, value 100 and everything else empty, the
			/// output is 08 01 10 64 28 00.
			/// </summary>
			public static void Serialize(Stream stream, Reward instance)
			{
				using (MemoryStream versionStream = new MemoryStream(0))
				{
					stream.WriteByte(8);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.type);
					stream.WriteByte(16);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.value);
					// Leaving out a null nested message lets the reader keep creature as null,
					// while an empty but present object would be written as 1A 00.
					if (instance.creature != null)
					{
						stream.WriteByte(26);
						// The single scratch stream is reused for both nested messages, so it is
						// cleared before each one to keep leftover bytes out of the next length.
						versionStream.SetLength(0);
						Creature.Serialize(versionStream, instance.creature);
						// Length, not the GetBuffer array size, gives the written byte count,
						// because the internal buffer can be larger than its contents.
						uint versionSize = (uint)versionStream.Length;
						ProtocolParser.WriteUInt32(stream, versionSize);
						// GetBuffer exposes the internal array without copying it, and the count
						// limits the write to the valid bytes.
						stream.Write (versionStream.GetBuffer (), 0, (int)versionSize);
					}
					if (instance.item != null)
					{
						stream.WriteByte(34);
						versionStream.SetLength(0);
						Item.Serialize(versionStream, instance.item);
						uint versionSize = (uint)versionStream.Length;
						ProtocolParser.WriteUInt32(stream, versionSize);
						stream.Write (versionStream.GetBuffer (), 0, (int)versionSize);
					}
					// Field 5 is written last, after the optional embedded messages.
					stream.WriteByte(40);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.expansion_return_gem);
				}
			}

			/// <summary>
			/// Produces a standalone Reward encoding with no length prefix, as also used by
			/// SerializeLengthDelimited.
			/// </summary>
			public static byte[] SerializeToBytes(Reward instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			/// <summary>
			/// Prefixes the encoded Reward with its byte count so it can be embedded in a larger
			/// message or placed in a stream of several messages.
			/// </summary>
			public static void SerializeLengthDelimited(Stream stream, Reward instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}

			public int type
			{
				get;
				set;
			}

			public int value
			{
				get;
				set;
			}

			/// <summary>
			/// Null means absent. Serialize then skips field 3, and readers create the object the
			/// first time field 3 appears.
			/// </summary>
			public Creature creature
			{
				get;
				set;
			}

			public Item item
			{
				get;
				set;
			}

			public int expansion_return_gem
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Message with varint fields package_type (1) and achieve_value (2), plus received_rewards
		/// (3), a repeated list of ints.
		/// </summary>
		[Serializable]
		public class AchievePackage
		{
			public const int package_typeFieldID = 1;

			public const int achieve_valueFieldID = 2;

			public const int received_rewardsFieldID = 3;

			public AchievePackage()
			{
			}

			public static AchievePackage Deserialize(Stream stream)
			{
				AchievePackage instance = new AchievePackage ();
				Deserialize (stream, instance);
				return instance;
			}

			public static AchievePackage DeserializeLengthDelimited(Stream stream)
			{
				AchievePackage instance = new AchievePackage ();
				DeserializeLengthDelimited (stream, instance);
				return instance;
			}

			public static AchievePackage DeserializeLength(Stream stream, int length)
			{
				AchievePackage instance = new AchievePackage ();
				DeserializeLength (stream, length, instance);
				return instance;
			}

			public static AchievePackage Deserialize(byte[] buffer)
			{
				AchievePackage instance = new AchievePackage ();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static AchievePackage Deserialize(byte[] buffer, AchievePackage instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Ensures the list exists, then appends one element for each field 3 occurrence.
			/// Reusing an instance therefore adds to its earlier list instead of replacing it.
			/// </summary>
			public static AchievePackage Deserialize(Stream stream, AchievePackage instance)
			{
				// Every reader creates the list up front, so a parsed AchievePackage has a
				// non-null received_rewards even when no field 3 appears.
				if (instance.received_rewards == null)
					instance.received_rewards = new List<int>();
				while (true)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						break;
					switch (keyByte)
					{
						case 8:
							instance.package_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.achieve_value = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							// Each occurrence adds one value, in stream order. Duplicates are
							// kept, and 18 05 18 05 yields two entries of 5.
							instance.received_rewards.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Length-delimited form of the AchievePackage reader. The list is prepared before the
			/// prefix is read, so an empty body still leaves an empty list.
			/// </summary>
			public static AchievePackage DeserializeLengthDelimited(Stream stream, AchievePackage instance)
			{
				if (instance.received_rewards == null)
					instance.received_rewards = new List<int>();
				long limit = ProtocolParser.ReadUInt32(stream);
				limit += stream.Position;
				while (true)
				{
					if (stream.Position >= limit)
					{
						if (stream.Position == limit)
							break;
						else throw new System.InvalidOperationException("Read past max limit");
					}
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.package_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.achieve_value = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.received_rewards.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Caller-length form. With length 0 it returns at once, leaving an empty list and the
			/// other fields unchanged.
			/// </summary>
			public static AchievePackage DeserializeLength(Stream stream, int length, AchievePackage instance)
			{
				if (instance.received_rewards == null)
					instance.received_rewards = new List<int>();
				long limit = stream.Position + length;
				while (true)
				{
					if (stream.Position >= limit)
					{
						if (stream.Position == limit)
							break;
						else throw new System.InvalidOperationException("Read past max limit");
					}
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.package_type = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 16:
							instance.achieve_value = (int)ProtocolParser.ReadUInt64(stream);
							continue;

						case 24:
							instance.received_rewards.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
					}

					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");

						default:
							ProtocolParser.SkipKey(stream, key);
							break;
					}
				}
				return instance;
			}

			/// <summary>
			/// Writes package_type and achieve_value every time, then one key-and-value pair per
			/// list element. With no elements or a null list, field 3 is left out entirely.
			/// </summary>
			public static void Serialize(Stream stream, AchievePackage instance)
			{
				using (MemoryStream versionStream = new MemoryStream(0))
				{
					stream.WriteByte(8);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.package_type);
					stream.WriteByte(16);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.achieve_value);
					if (instance.received_rewards != null)
					{
						// Elements are written unpacked, each with its own key 24, which matches
						// how the readers take one value per key. For example, [7, 9] becomes 18
						// 07 18 09.
						foreach (int instanceItem in instance.received_rewards)
						{
							stream.WriteByte(24);
							ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
						}
					}
				}
			}

			public static byte[] SerializeToBytes(AchievePackage instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, AchievePackage instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}

			public int package_type
			{
				get;
				set;
			}

			public int achieve_value
			{
				get;
				set;
			}

			/// <summary>
			/// May be null on a new instance. Serialize accepts null, and every reader replaces
			/// null with an empty list before filling it.
			/// </summary>
			public List<int> received_rewards
			{
				get;
				set;
			}
		}
	}
}
