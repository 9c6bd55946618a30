/*
 * Reads and writes one product entry of a package popup: a sequence number, a package name, a shop
 * index and a list of rewards. Each reward is an EventReward carrying its own length prefix.
 * DeserializeLength is the core reader and Serialize the core writer; the other members here only
 * add or consume the length prefix or buffer the output.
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
		/// The rest of a package popup's product: field ids, the creating overloads and the
		/// unbounded reader are in Response.ContentsAndEvents.cs.
		/// </summary>
		public partial class PopupReward
		{
			public long seq { get; set; }

			public string package_name { get; set; }

			public int shop_index { get; set; }

			public List<EventReward> reward_list { get; set; }

			public static PopupReward DeserializeLengthDelimited(Stream stream, PopupReward instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static PopupReward DeserializeLength(Stream stream, int length, PopupReward instance)
			{
				// The list is created here when null, so field 4 can be appended even for an
				// instance whose list was never set.
				if (instance.reward_list == null)
					instance.reward_list = new List<EventReward>();
				// Absolute stop position; a length of 0 reads nothing and returns the instance as
				// it was.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					// Keys 8 and 24 are varint fields 1 and 3, 18 is field 2 as a string, and 34
					// is field 4 as a message (4*8+2).
					switch (keyByte)
					{
						case 8:
							instance.seq = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 18:
							instance.package_name = ProtocolParser.ReadString(stream);
							continue;
						case 24:
							instance.shop_index = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 34:
							// Rewards are appended, so decoding into an instance that already has
							// rewards adds to them.
							instance.reward_list.Add(EventReward.DeserializeLengthDelimited(stream));
							continue;
					}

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
				// Reached only when a value ran past the limit.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, PopupReward instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.seq);
				if (instance.package_name != null)
				{
					stream.WriteByte(18);
					ProtocolParser.WriteString(stream, instance.package_name);
				}
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.shop_index);
				if (instance.reward_list != null)
				{
					foreach (EventReward item in instance.reward_list)
					{
						stream.WriteByte(34);
						EventReward.SerializeLengthDelimited(stream, item);
					}
				}
			}

			public static byte[] SerializeToBytes(PopupReward instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, PopupReward instance)
			{
				// The body is buffered first because its length must be written before it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
