using System;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// A dungeon object in a PvP snapshot: its table id and its tile.
	/// </summary>
	[Serializable]
	public class Object
	{
		public const int data_idFieldID = 1;
		public const int positionFieldID = 2;

		/// <summary>
		/// Reads a varint length, then the message from that many bytes.
		/// </summary>
		public static Object DeserializeLengthDelimited(Stream stream)
		{
			using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
				return Deserialize(ms, new Object());
		}

		/// <summary>
		/// Fills the given instance until the end of the stream; repeated fields are appended to.
		/// </summary>
		public static Object Deserialize(Stream stream, Object instance)
		{
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					break;
				switch (keyByte)
				{
					case 8:
						instance.data_id = (int)ProtocolParser.ReadUInt64(stream);
						continue;

					case 16:
						instance.position = (int)ProtocolParser.ReadUInt64(stream);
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
		public static void Serialize(Stream stream, Object instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.data_id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.position);
		}

		public int data_id { get; set; }
		public int position { get; set; }
	}
}
