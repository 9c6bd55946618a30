/*
 * Carries the four integer fields of a mix recipe entry as a Protocol Buffers message, all with
 * wire type 0. Every reader leads into DeserializeLength, which loops over keys up to a byte limit
 * and stores each varint. The writer emits all four fields every time, so even an all-zero
 * instance produces eight bytes: four key bytes, each followed by a one-byte zero.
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
		/// A limited-time mix recipe and when it runs.
		/// </summary>
		[Serializable]
		public class MixRecipeInfo
		{
			/// <summary>
			/// A field's key byte is its id shifted left by three, with wire type 0 in the low
			/// bits, so ids 1, 2, 3 and 4 give 8, 16, 24 and 32.
			/// </summary>
			public const int mix_recipe_idFieldID = 1;
			public const int start_timeFieldID = 2;
			public const int end_timeFieldID = 3;
			public const int remain_timeFieldID = 4;

			public int mix_recipe_id { get; set; }

			public long start_time { get; set; }

			public long end_time { get; set; }

			public long remain_time { get; set; }

			/// <summary>
			/// No setup is needed: there are no lists, and the numbers start at zero.
			/// </summary>
			public MixRecipeInfo()
			{
			}

			public static MixRecipeInfo Deserialize(Stream stream)
			{
				MixRecipeInfo instance = new MixRecipeInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static MixRecipeInfo DeserializeLengthDelimited(Stream stream)
			{
				MixRecipeInfo instance = new MixRecipeInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static MixRecipeInfo DeserializeLength(Stream stream, int length)
			{
				MixRecipeInfo instance = new MixRecipeInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static MixRecipeInfo Deserialize(byte[] buffer)
			{
				MixRecipeInfo instance = new MixRecipeInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Fields missing from the buffer keep whatever values the passed instance already had.
			/// </summary>
			public static MixRecipeInfo Deserialize(byte[] buffer, MixRecipeInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static MixRecipeInfo Deserialize(Stream stream, MixRecipeInfo instance)
			{
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static MixRecipeInfo DeserializeLengthDelimited(Stream stream, MixRecipeInfo instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static MixRecipeInfo DeserializeLength(Stream stream, int length, MixRecipeInfo instance)
			{
				// Reading stops at this absolute position rather than at the stream's end, so any
				// bytes after the message are left for the caller.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							// The varint is read as 64 bits and truncated to int, so a value
							// written from -1 comes back as -1.
							instance.mix_recipe_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.start_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.end_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.remain_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Keys other than the four single bytes above, including a known field sent
					// with another wire type, are decoded in full and skipped, unless their field
					// number is 0.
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
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, MixRecipeInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.mix_recipe_id);
				stream.WriteByte(16);
				// A start_time of 300 is written as the varint bytes 0xAC 0x02: seven bits go in
				// each byte, and the high bit marks that more bytes follow.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.start_time);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.end_time);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_time);
			}

			public static byte[] SerializeToBytes(MixRecipeInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, MixRecipeInfo instance)
			{
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
