/*
 * Holds one PvP sync check and converts it to and from protocol buffers bytes through
 * ProtocolParser. Every Deserialize variant ends in DeserializeLength, which reads keys until a
 * byte limit. That limit comes from the stream's remaining bytes, from a leading varint, or from
 * the caller. SerializeLengthDelimited puts the byte count in front of the Serialize output, so it
 * pairs with DeserializeLengthDelimited. Reading into an instance that is passed in adds to its
 * lists rather than replacing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// A PvP sync check: its running number and the hp of each creature of both teams, in team
	/// order.
	/// </summary>
	[Serializable]
	public class SyncCheck
	{
		/// <summary>
		/// Field numbers of the schema. Each key byte below is the field number shifted left by
		/// three, with wire type 0 (varint), so fields 1, 2 and 3 give keys 8, 16 and 24.
		/// </summary>
		public const int serialFieldID = 1;
		public const int blue_hpFieldID = 2;
		public const int red_hpFieldID = 3;

		public int serial { get; set; }

		public List<int> blue_hp { get; set; }

		public List<int> red_hp { get; set; }

		public SyncCheck()
		{
			// Both lists start empty so reading can Add to them at once. An instance with no hp
			// entries serializes as the serial alone.
			blue_hp = new List<int>();
			red_hp = new List<int>();
		}

		public static SyncCheck Deserialize(Stream stream)
		{
			SyncCheck instance = new SyncCheck();
			Deserialize(stream, instance);
			return instance;
		}

		public static SyncCheck DeserializeLengthDelimited(Stream stream)
		{
			SyncCheck instance = new SyncCheck();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static SyncCheck DeserializeLength(Stream stream, int length)
		{
			SyncCheck instance = new SyncCheck();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		public static SyncCheck Deserialize(byte[] buffer)
		{
			SyncCheck instance = new SyncCheck();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static SyncCheck Deserialize(byte[] buffer, SyncCheck instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The stream holds exactly this one message, so it is read up to the stream's end.
		/// </summary>
		public static SyncCheck Deserialize(Stream stream, SyncCheck instance)
		{
			// Example: a 20-byte stream at position 4 gives a length of 16.
			return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
		}

		public static SyncCheck DeserializeLengthDelimited(Stream stream, SyncCheck instance)
		{
			// The varint prefix written by SerializeLengthDelimited gives the message's byte
			// count.
			int length = (int)ProtocolParser.ReadUInt32(stream);
			return DeserializeLength(stream, length, instance);
		}

		public static SyncCheck DeserializeLength(Stream stream, int length, SyncCheck instance)
		{
			// The read ends at an absolute position, so the stream must support Position, and any
			// bytes after the limit are left for the caller.
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				// The three known keys each fit in one byte, so they are matched on the raw byte
				// before a full key is parsed.
				switch (keyByte)
				{
					case 8:
						// Varints are read as 64 bits and cut to int, so a negative value that
						// Serialize wrote as ten bytes comes back unchanged.
						instance.serial = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 16:
						// Each repeated element has its own key, and elements are appended in the
						// order read, which keeps team order.
						instance.blue_hp.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;
					case 24:
						instance.red_hp.Add((int)ProtocolParser.ReadUInt64(stream));
						continue;
				}

				// Any other key, including multi-byte ones, is parsed in full so an unknown field
				// can be skipped by its wire type.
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
			// A skipped field that ran past the limit leaves the position beyond it, and that ends
			// here as an error.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Numbers and flags are always written; a null string, bytes or message is left out, and
		/// each list element gets its own key.
		/// </summary>
		public static void Serialize(Stream stream, SyncCheck instance)
		{
			stream.WriteByte(8);
			// A negative int becomes a large ulong here and takes ten varint bytes.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.serial);
			if (instance.blue_hp != null)
			{
				foreach (int item in instance.blue_hp)
				{
					stream.WriteByte(16);
					ProtocolParser.WriteUInt64(stream, (ulong)item);
				}
			}
			if (instance.red_hp != null)
			{
				foreach (int item in instance.red_hp)
				{
					stream.WriteByte(24);
					ProtocolParser.WriteUInt64(stream, (ulong)item);
				}
			}
		}

		public static byte[] SerializeToBytes(SyncCheck instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}

		public static void SerializeLengthDelimited(Stream stream, SyncCheck instance)
		{
			byte[] bytes = SerializeToBytes(instance);
			// The whole message is built first because its length has to be written before it.
			ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
