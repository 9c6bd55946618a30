using System;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// One PvP move: the creature (by formation slot), the tile it goes to, and what it does.
	/// </summary>
	[Serializable]
	public class Command
	{
		public const int target_creatureFieldID = 1;
		public const int target_posFieldID = 2;
		public const int typeFieldID = 3;

		/// <summary>
		/// Reads a varint length, then the message from that many bytes.
		/// </summary>
		public static Command DeserializeLengthDelimited(Stream stream)
		{
			using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
				return Deserialize(ms, new Command());
		}

		/// <summary>
		/// Fills the given instance until the end of the stream; repeated fields are appended to.
		/// </summary>
		public static Command Deserialize(Stream stream, Command instance)
		{
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					break;
				switch (keyByte)
				{
					case 8:
						instance.target_creature = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 16:
						instance.target_pos = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 24:
						instance.type = (CommandType)ProtocolParser.ReadUInt64(stream);
						continue;
				}

				// Fields this class does not know are skipped.
				Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
				if (key.Field == 0)
					throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, key);
			}
			return instance;
		}

		/// <summary>
		/// Numbers and bools are always written; null strings, bytes, messages and lists are left out.
		/// Repeated numbers are written one key per element (not packed); nested messages length-delimited.
		/// </summary>
		public static void Serialize(Stream stream, Command instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.target_creature);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.target_pos);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.type);
		}

		public int target_creature { get; set; }
		public int target_pos { get; set; }
		public CommandType type { get; set; }

		/// <summary>
		/// STAY is the 0 default: the turn is passed.
		/// </summary>
		public enum CommandType
		{
			STAY,
			MOVE,
			SKILL
		}
	}
}
