/*
 * A protocol buffers message for a creature, with a nested Buff message. Each Deserialize overload
 * sets a byte limit and ends in DeserializeLength, which walks the keys up to that limit.
 * Serialize writes every scalar field in field order and then each buff as a length-prefixed
 * submessage. Fields 1 to 15 use one-byte keys, written and matched as literal bytes. Fields 16 to
 * 21 go through WriteKey and ReadKey because their keys need two bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// One owned creature: its ids, growth, lock and equipped item ids, and in battle its hp,
	/// tile, skill energy, barrier and buffs.
	/// </summary>
	[Serializable]
	public class Creature
	{
		/// <summary>
		/// Field number times 8 plus wire type gives the key. Field 15 as a varint is 120, which
		/// still fits one byte, while field 16 gives 128, encoded as the varint bytes 0x80 0x01.
		/// </summary>
		public const int creature_idFieldID = 1;
		public const int creature_data_idFieldID = 2;
		public const int levelFieldID = 3;
		public const int expFieldID = 4;
		public const int skill_levelFieldID = 5;
		public const int plus_levelFieldID = 6;
		public const int plus_bonus_rateFieldID = 7;
		public const int creature_lockFieldID = 8;
		public const int transcendence_levelFieldID = 9;
		public const int transcendence_expFieldID = 10;
		public const int skill_upgrade_levelFieldID = 11;
		public const int equip_item_id_weaponFieldID = 12;
		public const int equip_item_id_protectionFieldID = 13;
		public const int equip_item_id_accessoryFieldID = 14;
		public const int equip_item_id_runeFieldID = 15;
		public const int hpFieldID = 16;
		public const int positionFieldID = 17;
		public const int skill_energyFieldID = 18;
		public const int skill_stack_countFieldID = 19;
		public const int barrierFieldID = 20;
		public const int buff_listFieldID = 21;

		/// <summary>
		/// A buff active on a creature when its state is saved: the skill, its level and the turns
		/// left. The damage multiplier is a float, written as four little-endian bytes.
		/// </summary>
		[Serializable]
		public class Buff
		{
			/// <summary>
			/// These field numbers stay within 1 to 15, so every Buff key is a single byte.
			/// </summary>
			public const int skill_data_idFieldID = 1;
			public const int skill_id_duelFieldID = 2;
			public const int skill_levelFieldID = 3;
			public const int skill_upgrade_levelFieldID = 4;
			public const int durationFieldID = 5;
			public const int skill_damage_increase_multiFieldID = 6;

			public int skill_data_id { get; set; }

			public int skill_id_duel { get; set; }

			public int skill_level { get; set; }

			public int skill_upgrade_level { get; set; }

			public int duration { get; set; }

			/// <summary>
			/// Wire type 5 (32-bit) gives this field the key 6 × 8 + 5 = 53.
			/// </summary>
			public float skill_damage_increase_multi { get; set; }

			public Buff()
			{
			}

			public static Buff Deserialize(Stream stream)
			{
				Buff instance = new Buff();
				Deserialize(stream, instance);
				return instance;
			}

			public static Buff DeserializeLengthDelimited(Stream stream)
			{
				Buff instance = new Buff();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static Buff DeserializeLength(Stream stream, int length)
			{
				Buff instance = new Buff();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static Buff Deserialize(byte[] buffer)
			{
				Buff instance = new Buff();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			public static Buff Deserialize(byte[] buffer, Buff instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static Buff Deserialize(Stream stream, Buff instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static Buff DeserializeLengthDelimited(Stream stream, Buff instance)
			{
				// A varint byte count comes before the body and bounds the read.
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static Buff DeserializeLength(Stream stream, int length, Buff instance)
			{
				// Reading stops at this absolute position, so bytes that follow the buff in the
				// enclosing Creature are not consumed.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// The varint fields 1 to 5 match the key bytes 8, 16, 24, 32 and 40.
					switch (keyByte)
					{
						case 8:
							instance.skill_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.skill_id_duel = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.skill_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.skill_upgrade_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.duration = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 53:
							// BinaryReader reads the value as four little-endian bytes, which is
							// the wire form of a 32-bit float.
							instance.skill_damage_increase_multi = new BinaryReader(stream).ReadSingle();
							continue;
					}

					// Other keys are decoded in full. Field 0 is rejected and unknown valid fields
					// are skipped by wire type.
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
				// A field that runs over the buff's length leaves the position past the limit and
				// fails here.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, Buff instance)
			{
				// All six fields are written in field order, including zeros.
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_data_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_id_duel);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_level);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_upgrade_level);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.duration);
				stream.WriteByte(53);
				// BinaryWriter writes the float as four little-endian bytes after key 53, matching
				// the read.
				new BinaryWriter(stream).Write(instance.skill_damage_increase_multi);
			}

			public static byte[] SerializeToBytes(Buff instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, Buff instance)
			{
				// The buff goes into its own buffer first because its byte count must be written
				// before the body.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		public int creature_id { get; set; }

		public int creature_data_id { get; set; }

		public int level { get; set; }

		public int exp { get; set; }

		public int skill_level { get; set; }

		public int plus_level { get; set; }

		public int plus_bonus_rate { get; set; }

		public bool creature_lock { get; set; }

		public int transcendence_level { get; set; }

		public int transcendence_exp { get; set; }

		public int skill_upgrade_level { get; set; }

		public int equip_item_id_weapon { get; set; }

		public int equip_item_id_protection { get; set; }

		public int equip_item_id_accessory { get; set; }

		public int equip_item_id_rune { get; set; }

		public int hp { get; set; }

		public int position { get; set; }

		public int skill_energy { get; set; }

		public int skill_stack_count { get; set; }

		public int barrier { get; set; }

		/// <summary>
		/// Field 21 is repeated: each key on the wire carries one buff.
		/// </summary>
		public List<Buff> buff_list { get; set; }

		public Creature()
		{
			// The list is created here, so DeserializeLength can append buffs without a null
			// check, and a message with no field 21 yields an empty list.
			buff_list = new List<Buff>();
		}

		public static Creature Deserialize(Stream stream)
		{
			Creature instance = new Creature();
			Deserialize(stream, instance);
			return instance;
		}

		public static Creature DeserializeLengthDelimited(Stream stream)
		{
			Creature instance = new Creature();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Creature DeserializeLength(Stream stream, int length)
		{
			Creature instance = new Creature();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		public static Creature Deserialize(byte[] buffer)
		{
			Creature instance = new Creature();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Creature Deserialize(byte[] buffer, Creature instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The stream holds exactly this one message, so it is read up to the stream's end.
		/// </summary>
		public static Creature Deserialize(Stream stream, Creature instance)
		{
			return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
		}

		public static Creature DeserializeLengthDelimited(Stream stream, Creature instance)
		{
			int length = (int)ProtocolParser.ReadUInt32(stream);
			return DeserializeLength(stream, length, instance);
		}

		/// <summary>
		/// Keys of fields 1 to 15 fit one byte and are matched directly; higher fields are matched
		/// by number after ReadKey. Repeated fields add one element per key; unknown fields are
		/// skipped.
		/// </summary>
		public static Creature DeserializeLength(Stream stream, int length, Creature instance)
		{
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				// Key bytes 8 to 120 in steps of 8 are varint fields 1 to 15.
				switch (keyByte)
				{
					case 8:
						instance.creature_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 16:
						instance.creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 24:
						instance.level = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 32:
						instance.exp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 40:
						instance.skill_level = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 48:
						instance.plus_level = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 56:
						instance.plus_bonus_rate = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 64:
						// Field 8 is read as a bool, not as an int.
						instance.creature_lock = ProtocolParser.ReadBool(stream);
						continue;
					case 72:
						instance.transcendence_level = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 80:
						instance.transcendence_exp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 88:
						instance.skill_upgrade_level = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 96:
						instance.equip_item_id_weapon = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 104:
						instance.equip_item_id_protection = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 112:
						instance.equip_item_id_accessory = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 120:
						instance.equip_item_id_rune = (int)ProtocolParser.ReadUInt64(stream);
						continue;
				}

				// A key byte that matches nothing above is either the first byte of a multi-byte
				// key or an unknown one-byte key. ReadKey reads the remaining bytes, so the first
				// byte 0x80 followed by 0x01 gives field 16 (hp) as a varint.
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				switch (key.Field)
				{
					case 0:
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					case hpFieldID:
						instance.hp = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case positionFieldID:
						instance.position = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case skill_energyFieldID:
						instance.skill_energy = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case skill_stack_countFieldID:
						instance.skill_stack_count = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case barrierFieldID:
						instance.barrier = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case buff_listFieldID:
						// Each field-21 key carries one buff with its own length prefix. The buff
						// is appended, so deserializing into an instance that already holds buffs
						// keeps the old ones and adds the new ones.
						instance.buff_list.Add(Buff.DeserializeLengthDelimited(stream));
						continue;

					// Unknown fields are skipped by wire type instead of failing.
					default:
						ProtocolParser.SkipKey(stream, key);
						continue;
				}
			}
			// A value that ran over the length leaves the position past the limit, and the read
			// fails here.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Numbers and flags are always written; a null string, bytes or message is left out, and
		/// each list element gets its own key.
		/// </summary>
		public static void Serialize(Stream stream, Creature instance)
		{
			stream.WriteByte(8);
			// Every int is cast to ulong before it is written. A negative value such as -1
			// sign-extends to ten varint bytes, and the (int) cast on reading restores it.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.creature_data_id);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.level);
			stream.WriteByte(32);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.exp);
			stream.WriteByte(40);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_level);
			stream.WriteByte(48);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.plus_level);
			stream.WriteByte(56);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.plus_bonus_rate);
			stream.WriteByte(64);
			// The lock flag is written with WriteBool, which pairs with ReadBool on key 64.
			ProtocolParser.WriteBool(stream, instance.creature_lock);
			stream.WriteByte(72);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.transcendence_level);
			stream.WriteByte(80);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.transcendence_exp);
			stream.WriteByte(88);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_upgrade_level);
			stream.WriteByte(96);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.equip_item_id_weapon);
			stream.WriteByte(104);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.equip_item_id_protection);
			stream.WriteByte(112);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.equip_item_id_accessory);
			stream.WriteByte(120);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.equip_item_id_rune);
			// From field 16 upward the key is built by WriteKey, because 16 × 8 = 128 no longer
			// fits one varint byte.
			ProtocolParser.WriteKey(stream, new Key(hpFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.hp);
			ProtocolParser.WriteKey(stream, new Key(positionFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.position);
			ProtocolParser.WriteKey(stream, new Key(skill_energyFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_energy);
			ProtocolParser.WriteKey(stream, new Key(skill_stack_countFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.skill_stack_count);
			ProtocolParser.WriteKey(stream, new Key(barrierFieldID, Wire.Varint));
			ProtocolParser.WriteUInt64(stream, (ulong)instance.barrier);
			// A null list and an empty list both write nothing for field 21, and both come back
			// from deserializing as an empty list.
			if (instance.buff_list != null)
			{
				foreach (Buff item in instance.buff_list)
				{
					// Each buff repeats the field-21 key and is written with its own length
					// prefix, which is the form DeserializeLength expects.
					ProtocolParser.WriteKey(stream, new Key(buff_listFieldID, Wire.LengthDelimited));
					Buff.SerializeLengthDelimited(stream, item);
				}
			}
		}

		public static byte[] SerializeToBytes(Creature instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}

		public static void SerializeLengthDelimited(Stream stream, Creature instance)
		{
			// The body is serialized into a separate buffer so its byte count can be written
			// first.
			byte[] bytes = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
