/*
 * A protocol buffers message for one battle command, made of three varint fields. Every
 * Deserialize overload ends in DeserializeLength, which reads keys until it reaches a byte limit.
 * The overloads differ only in where that limit comes from: the stream's end, a varint length
 * prefix, or an explicit length. Serialize always writes all three fields in field order.
 * SerializeLengthDelimited prefixes the body with its byte count so that a reader can use
 * DeserializeLengthDelimited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	/// <summary>
	/// One PvP battle command: which creature (by formation slot) moves to which tile, uses its
	/// skill or stays.
	/// </summary>
	[Serializable]
	public class Command
	{
		/// <summary>
		/// The type is sent as its numeric value, and a number outside these three still casts to
		/// CommandType without error.
		/// </summary>
		public enum CommandType
		{
			MOVE = 1,
			SKILL = 2,
			STAY = 3
		}

		/// <summary>
		/// A one-byte key is field number times 8 plus wire type, so varint fields 1, 2 and 3 have
		/// keys 8, 16 and 24, which are the bytes matched and written below.
		/// </summary>
		public const int typeFieldID = 1;
		public const int target_creatureFieldID = 2;
		public const int target_posFieldID = 3;

		public CommandType type { get; set; }

		public int target_creature { get; set; }

		public int target_pos { get; set; }

		public Command()
		{
		}

		public static Command Deserialize(Stream stream)
		{
			Command instance = new Command();
			Deserialize(stream, instance);
			return instance;
		}

		public static Command DeserializeLengthDelimited(Stream stream)
		{
			Command instance = new Command();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Command DeserializeLength(Stream stream, int length)
		{
			Command instance = new Command();
			DeserializeLength(stream, length, instance);
			return instance;
		}

		public static Command Deserialize(byte[] buffer)
		{
			Command instance = new Command();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Command Deserialize(byte[] buffer, Command instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The stream holds exactly this one message, so it is read up to the stream's end.
		/// </summary>
		public static Command Deserialize(Stream stream, Command instance)
		{
			return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
		}

		public static Command DeserializeLengthDelimited(Stream stream, Command instance)
		{
			// The body's byte count comes first as a varint and sets how far DeserializeLength may
			// read.
			int length = (int)ProtocolParser.ReadUInt32(stream);
			return DeserializeLength(stream, length, instance);
		}

		public static Command DeserializeLength(Stream stream, int length, Command instance)
		{
			// Reading stops at this absolute position, so any bytes after the message in the same
			// stream are left for the caller.
			long limit = stream.Position + length;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				// Known fields are recognised by their single key byte without decoding a full
				// key.
				switch (keyByte)
				{
					case 8:
						instance.type = (CommandType)ProtocolParser.ReadUInt64(stream);
						continue;
					case 16:
						instance.target_creature = (int)ProtocolParser.ReadUInt64(stream);
						continue;
					case 24:
						instance.target_pos = (int)ProtocolParser.ReadUInt64(stream);
						continue;
				}

				// Any other key is decoded in full. Field 0 is rejected, and a field that is
				// unknown but valid is skipped according to its wire type.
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
			// A value or skipped field that runs over the limit leaves the position past it, and
			// the read fails here.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Numbers and flags are always written; a null string, bytes or message is left out, and
		/// each list element gets its own key.
		/// </summary>
		public static void Serialize(Stream stream, Command instance)
		{
			stream.WriteByte(8);
			// A negative int becomes a sign-extended ulong and takes ten varint bytes. For
			// example, -1 is written as 0xFFFFFFFFFFFFFFFF, and the (int) cast on reading turns it
			// back into -1.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.type);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.target_creature);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt64(stream, (ulong)instance.target_pos);
		}

		public static byte[] SerializeToBytes(Command instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}

		public static void SerializeLengthDelimited(Stream stream, Command instance)
		{
			// The body is serialized into its own buffer first because its length has to be
			// written before it.
			byte[] bytes = SerializeToBytes(instance);
			ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
