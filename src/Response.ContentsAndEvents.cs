/*
 * Reads and writes several nested message types of Response in the protocol buffers wire format,
 * using SilentOrbit's ProtocolParser for varints, bools, strings and keys. The decoders come in
 * three shapes: plain Deserialize reads fields until the stream ends, DeserializeLengthDelimited
 * first reads a varint byte count, and DeserializeLength takes the byte count from the caller.
 * Each decoder switches on the single key byte for the fields it knows and skips any other field
 * through ReadKey and SkipKey. Serialize writes the fields in field order, SerializeToBytes
 * buffers that output, and SerializeLengthDelimited puts its length in front. EventInfo and
 * PopupReward nest EventReward messages as length-delimited items inside their own bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures;

public partial class Response
{
	public partial class ContentsControl
	{
		public bool advent { get; set; }

		public bool ruins { get; set; }

		public bool challenge_tower { get; set; }

		public bool challenge_arena { get; set; }

		public bool hard_mode { get; set; }

		public bool hell_mode { get; set; }

		/// <summary>
		/// Fills an existing instance from a message that starts with a varint byte count, reading
		/// up to six bool flags and skipping any other field.
		/// </summary>
		public static ContentsControl DeserializeLengthDelimited(Stream stream, ContentsControl instance)
		{
			// Every flag is set to true before reading, so a flag missing from the input ends up
			// true rather than false; only an explicit false on the wire clears it.
			instance.advent = true;
			instance.ruins = true;
			instance.challenge_tower = true;
			instance.challenge_arena = true;
			instance.hard_mode = true;
			instance.hell_mode = true;
			// The prefix counts only the message body, so it is added to the position after the
			// prefix to get the absolute end offset; a prefix of 5 read at position 10 gives a
			// limit of 15.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				// A key byte is the field number shifted left by three, combined with the wire
				// type, so 8, 16, 24, 32, 40 and 48 are fields 1 to 6 as varints; each case reads
				// one bool and goes back to the loop check.
				switch (keyByte)
				{
				case 8:
					instance.advent = ProtocolParser.ReadBool(stream);
					continue;
				case 16:
					instance.ruins = ProtocolParser.ReadBool(stream);
					continue;
				case 24:
					instance.challenge_tower = ProtocolParser.ReadBool(stream);
					continue;
				case 32:
					instance.challenge_arena = ProtocolParser.ReadBool(stream);
					continue;
				case 40:
					instance.hard_mode = ProtocolParser.ReadBool(stream);
					continue;
				case 48:
					instance.hell_mode = ProtocolParser.ReadBool(stream);
					continue;
				}
				// Any other byte starts a key that may span several bytes; ReadKey decodes it so
				// that SkipKey can step over the value according to its wire type.
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				// Key bytes 0 to 7 decode to field 0, which the format never uses, so the stream
				// is treated as corrupt rather than skipped.
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			// A value that runs past the end offset leaves the position beyond the limit, which
			// throws here instead of returning with bytes of the next message used up.
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		/// <summary>
		/// Same decoding as the length-delimited form, but the caller gives the body length, so no
		/// prefix is read from the stream.
		/// </summary>
		public static ContentsControl DeserializeLength(Stream stream, int length, ContentsControl instance)
		{
			instance.advent = true;
			instance.ruins = true;
			instance.challenge_tower = true;
			instance.challenge_arena = true;
			instance.hard_mode = true;
			instance.hell_mode = true;
			// The limit is absolute; with length 0 the loop never runs and the instance keeps all
			// six flags at true.
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
					instance.advent = ProtocolParser.ReadBool(stream);
					continue;
				case 16:
					instance.ruins = ProtocolParser.ReadBool(stream);
					continue;
				case 24:
					instance.challenge_tower = ProtocolParser.ReadBool(stream);
					continue;
				case 32:
					instance.challenge_arena = ProtocolParser.ReadBool(stream);
					continue;
				case 40:
					instance.hard_mode = ProtocolParser.ReadBool(stream);
					continue;
				case 48:
					instance.hell_mode = ProtocolParser.ReadBool(stream);
					continue;
				}
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		/// <summary>
		/// Writes all six flags with their key bytes whatever their values, so false values survive
		/// a round trip even though the decoder defaults to true.
		/// </summary>
		public static void Serialize(Stream stream, ContentsControl instance)
		{
			using MemoryStream memoryStream = new MemoryStream(0);
			stream.WriteByte(8);
			ProtocolParser.WriteBool(stream, instance.advent);
			stream.WriteByte(16);
			ProtocolParser.WriteBool(stream, instance.ruins);
			stream.WriteByte(24);
			ProtocolParser.WriteBool(stream, instance.challenge_tower);
			stream.WriteByte(32);
			ProtocolParser.WriteBool(stream, instance.challenge_arena);
			stream.WriteByte(40);
			ProtocolParser.WriteBool(stream, instance.hard_mode);
			stream.WriteByte(48);
			ProtocolParser.WriteBool(stream, instance.hell_mode);
		}

		/// <summary>
		/// Serializes into a growable memory stream and returns a copy of exactly the bytes
		/// written.
		/// </summary>
		public static byte[] SerializeToBytes(ContentsControl instance)
		{
			using MemoryStream memoryStream = new MemoryStream();
			Serialize(memoryStream, instance);
			return memoryStream.ToArray();
		}

		/// <summary>
		/// The body is serialized in full first because its byte count has to be written as a
		/// varint before the body itself.
		/// </summary>
		public static void SerializeLengthDelimited(Stream stream, ContentsControl instance)
		{
			byte[] array = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)array.Length);
			stream.Write(array, 0, array.Length);
		}
	}

	/// <summary>
	/// Holds three integer values for one reward entry; EventInfo and PopupReward read and write it
	/// as a length-delimited item in their reward lists.
	/// </summary>
	[Serializable]
	public class EventReward
	{
		/// <summary>
		/// Each field ID shifted left by three gives the key byte used in the decoders, so ID 1
		/// pairs with key byte 8, ID 2 with 16 and ID 3 with 24.
		/// </summary>
		public const int item_typeFieldID = 1;

		public const int item_valueFieldID = 2;

		public const int item_sub_valueFieldID = 3;

		public int item_type { get; set; }

		public int item_value { get; set; }

		public int item_sub_value { get; set; }

		public EventReward()
		{
		}

		/// <summary>
		/// Reads until the stream ends, so it only suits a stream holding exactly one message;
		/// nested entries go through DeserializeLengthDelimited.
		/// </summary>
		public static EventReward Deserialize(Stream stream)
		{
			EventReward instance = new EventReward();
			Deserialize(stream, instance);
			return instance;
		}

		public static EventReward DeserializeLengthDelimited(Stream stream)
		{
			EventReward instance = new EventReward();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static EventReward DeserializeLength(Stream stream, int length)
		{
			EventReward instance = new EventReward();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		/// <summary>
		/// Wraps the whole buffer in a memory stream, so the buffer has to contain one message and
		/// nothing after it.
		/// </summary>
		public static EventReward Deserialize(byte[] buffer)
		{
			EventReward instance = new EventReward();
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Decodes into a caller-supplied instance; fields missing from the buffer keep the values
		/// the instance already had.
		/// </summary>
		public static EventReward Deserialize(byte[] buffer, EventReward instance)
		{
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// The loop has no byte limit and stops only when ReadByte returns -1 at the end of the
		/// stream.
		/// </summary>
		public static EventReward Deserialize(Stream stream, EventReward instance)
		{
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					break;
				}
				switch (keyByte)
				{
				case 8:
					// The varint is read as 64 bits and cast down to its low 32 bits; a value
					// written from -1 comes back as -1 because the cast drops the upper bits that
					// sign extension set.
					instance.item_type = (int)ProtocolParser.ReadUInt64(stream);
					break;
				case 16:
					instance.item_value = (int)ProtocolParser.ReadUInt64(stream);
					break;
				case 24:
					instance.item_sub_value = (int)ProtocolParser.ReadUInt64(stream);
					break;
				default:
				{
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					if (field == 0)
					{
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					}
					ProtocolParser.SkipKey(stream, key);
					break;
				}
				}
			}
			return instance;
		}

		/// <summary>
		/// Bounded decoder used for nested rewards; on a duplicate field the later value overwrites
		/// the earlier one.
		/// </summary>
		public static EventReward DeserializeLengthDelimited(Stream stream, EventReward instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
					instance.item_type = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				case 16:
					instance.item_value = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				case 24:
					instance.item_sub_value = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				}
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			// Reached when a varint or a skipped field extends past the length the prefix gave.
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		/// <summary>
		/// Decodes exactly length bytes starting at the current position and leaves the stream just
		/// after them.
		/// </summary>
		public static EventReward DeserializeLength(Stream stream, int length, EventReward instance)
		{
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
					instance.item_type = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				case 16:
					instance.item_value = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				case 24:
					instance.item_sub_value = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				}
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		/// <summary>
		/// Writes all three fields; negative ints are cast to ulong with sign extension, so -1
		/// takes ten varint bytes on the wire.
		/// </summary>
		public static void Serialize(Stream stream, EventReward instance)
		{
			using MemoryStream memoryStream = new MemoryStream(0);
			stream.WriteByte(8);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.item_type);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.item_value);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.item_sub_value);
		}

		public static byte[] SerializeToBytes(EventReward instance)
		{
			using MemoryStream memoryStream = new MemoryStream();
			Serialize(memoryStream, instance);
			return memoryStream.ToArray();
		}

		/// <summary>
		/// Writes the byte count as a varint, then the body; DeserializeLengthDelimited reads this
		/// same layout.
		/// </summary>
		public static void SerializeLengthDelimited(Stream stream, EventReward instance)
		{
			byte[] array = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)array.Length);
			stream.Write(array, 0, array.Length);
		}
	}

	/// <summary>
	/// Groups a reward count, a list of EventReward entries and a receive flag.
	/// </summary>
	[Serializable]
	public class EventInfo
	{
		public const int reward_countFieldID = 1;

		public const int reward_listFieldID = 2;

		public const int is_enable_receiveFieldID = 3;

		public int reward_count { get; set; }

		public List<EventReward> reward_list { get; set; }

		public bool is_enable_receive { get; set; }

		public EventInfo()
		{
		}

		public static EventInfo Deserialize(Stream stream)
		{
			EventInfo instance = new EventInfo();
			Deserialize(stream, instance);
			return instance;
		}

		public static EventInfo DeserializeLengthDelimited(Stream stream)
		{
			EventInfo instance = new EventInfo();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static EventInfo DeserializeLength(Stream stream, int length)
		{
			EventInfo instance = new EventInfo();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		public static EventInfo Deserialize(byte[] buffer)
		{
			EventInfo instance = new EventInfo();
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		public static EventInfo Deserialize(byte[] buffer, EventInfo instance)
		{
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Creates the reward list if it is null and then appends to it without clearing, so
		/// reusing an instance adds to the rewards already held; is_enable_receive is reset to
		/// false, but reward_count keeps its old value when the input has no field 1.
		/// </summary>
		public static EventInfo Deserialize(Stream stream, EventInfo instance)
		{
			if (instance.reward_list == null)
			{
				instance.reward_list = new List<EventReward>();
			}
			instance.is_enable_receive = false;
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					break;
				}
				switch (keyByte)
				{
				case 8:
					instance.reward_count = (int)ProtocolParser.ReadUInt64(stream);
					break;
				// Key 18 is field 2 with the length-delimited wire type; the nested decoder reads
				// its own length prefix and stops at the end of that one reward.
				case 18:
					instance.reward_list.Add(EventReward.DeserializeLengthDelimited(stream));
					break;
				case 24:
					instance.is_enable_receive = ProtocolParser.ReadBool(stream);
					break;
				default:
				{
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					if (field == 0)
					{
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					}
					ProtocolParser.SkipKey(stream, key);
					break;
				}
				}
			}
			return instance;
		}

		/// <summary>
		/// Same steps as plain Deserialize, bounded by a varint byte count read first.
		/// </summary>
		public static EventInfo DeserializeLengthDelimited(Stream stream, EventInfo instance)
		{
			if (instance.reward_list == null)
			{
				instance.reward_list = new List<EventReward>();
			}
			instance.is_enable_receive = false;
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
					instance.reward_count = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				case 18:
					instance.reward_list.Add(EventReward.DeserializeLengthDelimited(stream));
					continue;
				case 24:
					instance.is_enable_receive = ProtocolParser.ReadBool(stream);
					continue;
				}
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		/// <summary>
		/// Same steps as plain Deserialize, bounded by a byte count given by the caller.
		/// </summary>
		public static EventInfo DeserializeLength(Stream stream, int length, EventInfo instance)
		{
			if (instance.reward_list == null)
			{
				instance.reward_list = new List<EventReward>();
			}
			instance.is_enable_receive = false;
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
					instance.reward_count = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				case 18:
					instance.reward_list.Add(EventReward.DeserializeLengthDelimited(stream));
					continue;
				case 24:
					instance.is_enable_receive = ProtocolParser.ReadBool(stream);
					continue;
				}
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		/// <summary>
		/// Writes reward_count, then one key 18 item for each reward, then the flag; a null list
		/// writes no rewards at all.
		/// </summary>
		public static void Serialize(Stream stream, EventInfo instance)
		{
			using MemoryStream stream2 = new MemoryStream(0);
			stream.WriteByte(8);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_count);
			if (instance.reward_list != null)
			{
				foreach (EventReward item in instance.reward_list)
				{
					stream.WriteByte(18);
					// The scratch stream is emptied before each reward, so its length equals
					// exactly that one reward's size.
					stream2.SetLength(0L);
					EventReward.Serialize(stream2, item);
					// The reward's byte count is written as a varint after the key and before its
					// body.
					uint value = (uint)stream2.Length;
					ProtocolParser.WriteUInt32(stream, value);
					// GetBuffer returns the whole internal array, which can be longer than the
					// data, so only the first value bytes are copied.
					stream.Write(stream2.GetBuffer(), 0, (int)value);
				}
			}
			// Key 24 is field 3 as a varint; the flag is written even when it is false.
			stream.WriteByte(24);
			ProtocolParser.WriteBool(stream, instance.is_enable_receive);
		}

		public static byte[] SerializeToBytes(EventInfo instance)
		{
			using MemoryStream memoryStream = new MemoryStream();
			Serialize(memoryStream, instance);
			return memoryStream.ToArray();
		}

		public static void SerializeLengthDelimited(Stream stream, EventInfo instance)
		{
			byte[] array = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)array.Length);
			stream.Write(array, 0, array.Length);
		}
	}

	/// <summary>
	/// Holds two repeated lists, one of ints and one of bools, along with a single quest count.
	/// </summary>
	[Serializable]
	public class PvpQuest
	{
		public const int tierFieldID = 1;

		public const int receive_rewardFieldID = 2;

		public const int quest_countFieldID = 3;

		/// <summary>
		/// Each tier value is read and written under its own key byte 8.
		/// </summary>
		public List<int> tier { get; set; }

		public List<bool> receive_reward { get; set; }

		public int quest_count { get; set; }

		public PvpQuest()
		{
		}

		public static PvpQuest Deserialize(Stream stream)
		{
			PvpQuest instance = new PvpQuest();
			Deserialize(stream, instance);
			return instance;
		}

		public static PvpQuest DeserializeLengthDelimited(Stream stream)
		{
			PvpQuest instance = new PvpQuest();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static PvpQuest DeserializeLength(Stream stream, int length)
		{
			PvpQuest instance = new PvpQuest();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		public static PvpQuest Deserialize(byte[] buffer)
		{
			PvpQuest instance = new PvpQuest();
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		public static PvpQuest Deserialize(byte[] buffer, PvpQuest instance)
		{
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Creates both lists if they are null and appends to them, so values already in them stay
		/// ahead of the newly read ones.
		/// </summary>
		public static PvpQuest Deserialize(Stream stream, PvpQuest instance)
		{
			if (instance.tier == null)
			{
				instance.tier = new List<int>();
			}
			if (instance.receive_reward == null)
			{
				instance.receive_reward = new List<bool>();
			}
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					break;
				}
				switch (keyByte)
				{
				case 8:
					// Every occurrence of key 8 adds one element, so the list keeps the order of
					// the values in the stream.
					instance.tier.Add((int)ProtocolParser.ReadUInt64(stream));
					break;
				case 16:
					instance.receive_reward.Add(ProtocolParser.ReadBool(stream));
					break;
				case 24:
					instance.quest_count = (int)ProtocolParser.ReadUInt64(stream);
					break;
				default:
				{
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					if (field == 0)
					{
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					}
					ProtocolParser.SkipKey(stream, key);
					break;
				}
				}
			}
			return instance;
		}

		public static PvpQuest DeserializeLengthDelimited(Stream stream, PvpQuest instance)
		{
			if (instance.tier == null)
			{
				instance.tier = new List<int>();
			}
			if (instance.receive_reward == null)
			{
				instance.receive_reward = new List<bool>();
			}
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
					instance.tier.Add((int)ProtocolParser.ReadUInt64(stream));
					continue;
				case 16:
					instance.receive_reward.Add(ProtocolParser.ReadBool(stream));
					continue;
				case 24:
					instance.quest_count = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				}
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		public static PvpQuest DeserializeLength(Stream stream, int length, PvpQuest instance)
		{
			if (instance.tier == null)
			{
				instance.tier = new List<int>();
			}
			if (instance.receive_reward == null)
			{
				instance.receive_reward = new List<bool>();
			}
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
					instance.tier.Add((int)ProtocolParser.ReadUInt64(stream));
					continue;
				case 16:
					instance.receive_reward.Add(ProtocolParser.ReadBool(stream));
					continue;
				case 24:
					instance.quest_count = (int)ProtocolParser.ReadUInt64(stream);
					continue;
				}
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
				{
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				}
				ProtocolParser.SkipKey(stream, key);
			}
			if (stream.Position != limit)
			{
				throw new InvalidOperationException("Read past max limit");
			}
			return instance;
		}

		/// <summary>
		/// Writes one key and one value for each list element; a null or empty list writes nothing,
		/// while quest_count is always written.
		/// </summary>
		public static void Serialize(Stream stream, PvpQuest instance)
		{
			using MemoryStream memoryStream = new MemoryStream(0);
			if (instance.tier != null)
			{
				foreach (int item in instance.tier)
				{
					stream.WriteByte(8);
					ProtocolParser.WriteUInt64(stream, (ulong)item);
				}
			}
			if (instance.receive_reward != null)
			{
				foreach (bool item2 in instance.receive_reward)
				{
					stream.WriteByte(16);
					ProtocolParser.WriteBool(stream, item2);
				}
			}
			// Key 24 is field 3 as a varint, cast the same way as the other int fields.
			stream.WriteByte(24);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.quest_count);
		}

		public static byte[] SerializeToBytes(PvpQuest instance)
		{
			using MemoryStream memoryStream = new MemoryStream();
			Serialize(memoryStream, instance);
			return memoryStream.ToArray();
		}

		public static void SerializeLengthDelimited(Stream stream, PvpQuest instance)
		{
			byte[] array = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)array.Length);
			stream.Write(array, 0, array.Length);
		}
	}

	[Serializable]
	public partial class PopupReward
	{
		/// <summary>
		/// The field IDs pair with the key bytes the decoder matches: 1 with 8, 2 with 18, 3 with
		/// 24 and 4 with 34.
		/// </summary>
		public const int seqFieldID = 1;

		public const int package_nameFieldID = 2;

		public const int shop_indexFieldID = 3;

		public const int reward_listFieldID = 4;

		public PopupReward()
		{
		}

		public static PopupReward Deserialize(Stream stream)
		{
			PopupReward instance = new PopupReward();
			Deserialize(stream, instance);
			return instance;
		}

		public static PopupReward DeserializeLengthDelimited(Stream stream)
		{
			PopupReward instance = new PopupReward();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static PopupReward DeserializeLength(Stream stream, int length)
		{
			PopupReward instance = new PopupReward();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		public static PopupReward Deserialize(byte[] buffer)
		{
			PopupReward instance = new PopupReward();
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		public static PopupReward Deserialize(byte[] buffer, PopupReward instance)
		{
			using MemoryStream stream = new MemoryStream(buffer);
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Reads until the end of the stream; rewards are appended to reward_list, which is created
		/// first if it is null.
		/// </summary>
		public static PopupReward Deserialize(Stream stream, PopupReward instance)
		{
			if (instance.reward_list == null)
			{
				instance.reward_list = new List<EventReward>();
			}
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					break;
				}
				switch (keyByte)
				{
				case 8:
					// The varint is read as 64 bits and cast to long, so a value written from a
					// negative long keeps its sign.
					instance.seq = (long)ProtocolParser.ReadUInt64(stream);
					break;
				case 18:
					// Key 18 is field 2 with the length-delimited wire type, read as a string.
					instance.package_name = ProtocolParser.ReadString(stream);
					break;
				case 24:
					instance.shop_index = (int)ProtocolParser.ReadUInt64(stream);
					break;
				case 34:
					// Key 34 is field 4 with the length-delimited wire type; each occurrence adds
					// one EventReward read through its own length prefix.
					instance.reward_list.Add(EventReward.DeserializeLengthDelimited(stream));
					break;
				default:
				{
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					if (field == 0)
					{
						throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
					}
					ProtocolParser.SkipKey(stream, key);
					break;
				}
				}
			}
			// The instance passed in is returned, after it has been filled in place.
			return instance;
		}
	}
}
