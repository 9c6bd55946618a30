using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// Both teams' creature hp at a PvP sync point, in formation order.
	/// </summary>
	[Serializable]
	public class SyncCheck
	{
		public const int blue_hpFieldID = 1;
		public const int red_hpFieldID = 2;
		public const int serialFieldID = 3;

		/// <summary>
		/// Reads a varint length, then the message from that many bytes.
		/// </summary>
		public static SyncCheck DeserializeLengthDelimited(Stream stream)
		{
			using (var ms = new MemoryStream(ProtocolParser.ReadBytes(stream)))
				return Deserialize(ms, new SyncCheck());
		}

		/// <summary>
		/// Fills the given instance until the end of the stream; repeated fields are appended to.
		/// </summary>
		public static SyncCheck Deserialize(Stream stream, SyncCheck instance)
		{
			if (instance.blue_hp == null)
				instance.blue_hp = new List<int>();
			if (instance.red_hp == null)
				instance.red_hp = new List<int>();
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					break;
				switch (keyByte)
				{
					case 8:
						instance.blue_hp.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;

					case 16:
						instance.red_hp.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;

					case 24:
						instance.serial = (int)ProtocolParser.ReadUInt64(stream);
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
		public static void Serialize(Stream stream, SyncCheck instance)
		{
			if (instance.blue_hp != null)
			{
				foreach (int instanceItem in instance.blue_hp)
				{
					stream.WriteByte(8);
					ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
				}
			}
			if (instance.red_hp != null)
			{
				foreach (int instanceItem in instance.red_hp)
				{
					stream.WriteByte(16);
					ProtocolParser.WriteUInt64(stream, (ulong)instanceItem);
				}
			}
			stream.WriteByte(24);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.serial);
		}

		public List<int> blue_hp { get; set; }
		public List<int> red_hp { get; set; }
		public int serial { get; set; }
	}
}
