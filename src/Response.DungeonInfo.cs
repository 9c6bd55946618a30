/*
 * Holds a dungeon's ordered area ids, its creature and item drop id lists, and the helping
 * friend's leader Creature with that creature's Items, and converts the whole value to and from
 * protocol buffer bytes. Every read entry point ends in DeserializeLength, which decodes keys
 * until a byte limit. Every write path ends in Serialize, which SerializeToBytes and
 * SerializeLengthDelimited wrap. Nested Creature and Item values are passed to their own
 * length-delimited readers and writers, so this message only sees their length prefix and body.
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
		/// A dungeon being entered: its areas in order, the creature and item drops of each area
		/// (table ids) and the supporting friend's leader creature with its items.
		/// </summary>
		[Serializable]
		public class DungeonInfo
		{
			public const int area_data_idsFieldID = 1;
			public const int dropped_creatureFieldID = 2;
			public const int dropped_itemFieldID = 3;
			public const int friend_leader_creatureFieldID = 4;
			public const int friend_leader_creature_itemFieldID = 5;

			public List<int> area_data_ids { get; set; }

			public List<int> dropped_creature { get; set; }

			public List<int> dropped_item { get; set; }

			public Creature friend_leader_creature { get; set; }

			public List<Item> friend_leader_creature_item { get; set; }

			public DungeonInfo()
			{
				// The lists start empty rather than null so the decoder can Add repeated values
				// straight into them, and a message with no entries for a field leaves that list
				// empty.
				area_data_ids = new List<int>();
				dropped_creature = new List<int>();
				dropped_item = new List<int>();
				friend_leader_creature_item = new List<Item>();
			}

			public static DungeonInfo Deserialize(Stream stream)
			{
				DungeonInfo instance = new DungeonInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static DungeonInfo DeserializeLengthDelimited(Stream stream)
			{
				DungeonInfo instance = new DungeonInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static DungeonInfo DeserializeLength(Stream stream, int length)
			{
				DungeonInfo instance = new DungeonInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static DungeonInfo Deserialize(byte[] buffer)
			{
				DungeonInfo instance = new DungeonInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Decoded fields are merged into the given instance: repeated values are appended
			/// after whatever its lists already hold, and a single-valued field that appears
			/// replaces the old value.
			/// </summary>
			public static DungeonInfo Deserialize(byte[] buffer, DungeonInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static DungeonInfo Deserialize(Stream stream, DungeonInfo instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static DungeonInfo DeserializeLengthDelimited(Stream stream, DungeonInfo instance)
			{
				// The prefix is a varint byte count (bytes 0xAC 0x02 give 300), and that count
				// then bounds the body read.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static DungeonInfo DeserializeLength(Stream stream, int length, DungeonInfo instance)
			{
				// limit is an absolute stream position, so the loop also works when the message
				// starts partway through a stream, as nested messages do.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// Each case is a whole one-byte key, the field id times 8 plus the wire type:
					// 8 is field 1 as a varint, and 34 is field 4 as length-delimited (4*8+2).
					switch (keyByte)
					{
						case 8:
							// Each occurrence of a repeated key appends one element, so the order
							// on the wire becomes the list order.
							instance.area_data_ids.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case 16:
							instance.dropped_creature.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case 24:
							instance.dropped_item.Add((int)ProtocolParser.ReadUInt64(stream));
							continue;
						case 34:
							// A second key 34 replaces the earlier creature instead of merging
							// with it.
							instance.friend_leader_creature = Creature.DeserializeLengthDelimited(stream);
							continue;
						case 42:
							instance.friend_leader_creature_item.Add(Item.DeserializeLengthDelimited(stream));
							continue;
					}

					// Keys not matched above are parsed in full here, including any field id whose
					// key needs more than one byte. Field 0 cannot occur in valid data, and any
					// other field is skipped by its wire type so that the rest of the message
					// still decodes.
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
				// A field that runs past the limit ends the loop with Position beyond limit, and
				// this check turns that overrun into an error instead of returning a partly read
				// message.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, DungeonInfo instance)
			{
				if (instance.area_data_ids != null)
				{
					foreach (int item in instance.area_data_ids)
					{
						// A negative id cast to ulong becomes a ten-byte varint, and the (int)
						// cast in DeserializeLength turns it back into the same negative value.
						stream.WriteByte(8);
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				if (instance.dropped_creature != null)
				{
					foreach (int item in instance.dropped_creature)
					{
						stream.WriteByte(16);
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				if (instance.dropped_item != null)
				{
					foreach (int item in instance.dropped_item)
					{
						stream.WriteByte(24);
						ProtocolParser.WriteUInt64(stream, (ulong)item);
					}
				}
				if (instance.friend_leader_creature != null)
				{
					stream.WriteByte(34);
					// Written in length-delimited form to match
					// Creature.DeserializeLengthDelimited on the read side.
					Creature.SerializeLengthDelimited(stream, instance.friend_leader_creature);
				}
				if (instance.friend_leader_creature_item != null)
				{
					foreach (Item item in instance.friend_leader_creature_item)
					{
						stream.WriteByte(42);
						Item.SerializeLengthDelimited(stream, item);
					}
				}
			}

			public static byte[] SerializeToBytes(DungeonInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, DungeonInfo instance)
			{
				// The body is built in its own buffer first because its byte count has to be
				// written as the prefix before it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
