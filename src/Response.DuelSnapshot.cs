/*
 * Reads and writes a duel snapshot, made of two DuelerInfo sides and a list of Command entries, in
 * the protocol buffer wire format through ProtocolParser. Every snapshot field is an embedded
 * message. Each is written as a key, a varint length and the child's own bytes, and read back by
 * the child's DeserializeLengthDelimited, which consumes exactly that many bytes before control
 * returns to the parent loop. DuelerInfo uses the same scheme one level down: scalar fields plus
 * repeated Creature and Item entries. In both types, every Deserialize path ends in
 * DeserializeLength bounded by a byte limit.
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
		/// A matched PvP duel: both sides and the commands played so far.
		/// </summary>
		[Serializable]
		public class DuelSnapshot
		{
			/// <summary>
			/// All three fields are length-delimited, so each key byte is the field number &lt;&lt;
			/// 3 | 2: 10, 18 and 26.
			/// </summary>
			public const int blue_duelerFieldID = 1;
			public const int red_duelerFieldID = 2;
			public const int commandsFieldID = 3;

			/// <summary>
			/// One side of a duel: the user and the creatures and items they fight with.
			/// </summary>
			[Serializable]
			public class DuelerInfo
			{
				/// <summary>
				/// Fields 1, 3, 4, 5 and 7 are varints (keys 8 to 56). Fields 2 and 6 are strings
				/// (keys 18 and 50). Fields 8 and 9 are repeated messages (keys 66 and 74).
				/// </summary>
				public const int user_idFieldID = 1;
				public const int nicknameFieldID = 2;
				public const int rankFieldID = 3;
				public const int leagueFieldID = 4;
				public const int ladder_scoreFieldID = 5;
				public const int guild_nameFieldID = 6;
				public const int guild_markFieldID = 7;
				public const int creature_listFieldID = 8;
				public const int item_listFieldID = 9;

				public int user_id { get; set; }

				public string nickname { get; set; }

				public int rank { get; set; }

				public int league { get; set; }

				public int ladder_score { get; set; }

				public string guild_name { get; set; }

				public int guild_mark { get; set; }

				/// <summary>
				/// This is a repeated field: each element arrives under its own key 66, and
				/// elements are kept in wire order.
				/// </summary>
				public List<Creature> creature_list { get; set; }

				public List<Item> item_list { get; set; }

				public DuelerInfo()
				{
					// The lists start empty so the reader can Add without a null check. Serialize
					// still guards against a caller setting them to null.
					creature_list = new List<Creature>();
					item_list = new List<Item>();
				}

				public static DuelerInfo Deserialize(Stream stream)
				{
					DuelerInfo instance = new DuelerInfo();
					Deserialize(stream, instance);
					return instance;
				}

				public static DuelerInfo DeserializeLengthDelimited(Stream stream)
				{
					DuelerInfo instance = new DuelerInfo();
					DeserializeLengthDelimited(stream, instance);
					return instance;
				}

				public static DuelerInfo DeserializeLength(Stream stream, int length)
				{
					DuelerInfo instance = new DuelerInfo();
					DeserializeLength(stream, length, instance);
					return instance;
				}

				public static DuelerInfo Deserialize(byte[] buffer)
				{
					DuelerInfo instance = new DuelerInfo();
					using (var ms = new MemoryStream(buffer))
						Deserialize(ms, instance);
					return instance;
				}

				/// <summary>
				/// Reuse keeps existing list elements: decoded creatures and items are appended
				/// after them, while scalar fields are overwritten.
				/// </summary>
				public static DuelerInfo Deserialize(byte[] buffer, DuelerInfo instance)
				{
					using (var ms = new MemoryStream(buffer))
						Deserialize(ms, instance);
					return instance;
				}

				/// <summary>
				/// The stream holds exactly this one message, so it is read up to the stream's end.
				/// </summary>
				public static DuelerInfo Deserialize(Stream stream, DuelerInfo instance)
				{
					// The stream must report Length, and the bytes after Position are read as one
					// dueler.
					return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
				}

				public static DuelerInfo DeserializeLengthDelimited(Stream stream, DuelerInfo instance)
				{
					int length = (int)ProtocolParser.ReadUInt32(stream);
					return DeserializeLength(stream, length, instance);
				}

				public static DuelerInfo DeserializeLength(Stream stream, int length, DuelerInfo instance)
				{
					// Inside a snapshot, this limit comes from the dueler's own length prefix. The
					// inner loop stops at the dueler's end, and the outer snapshot loop then reads
					// the next key.
					long limit = stream.Position + length;
					while (stream.Position < limit)
					{
						int keyByte = stream.ReadByte();
						if (keyByte == -1)
							throw new EndOfStreamException();
						switch (keyByte)
						{
							case 8:
								// Varints are read as 64 bits and cast to int, which recovers
								// negative values Serialize sign-extended.
								instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
								continue;
							case 18:
								instance.nickname = ProtocolParser.ReadString(stream);
								continue;
							case 24:
								instance.rank = (int)ProtocolParser.ReadUInt64(stream);
								continue;
							case 32:
								instance.league = (int)ProtocolParser.ReadUInt64(stream);
								continue;
							case 40:
								instance.ladder_score = (int)ProtocolParser.ReadUInt64(stream);
								continue;
							case 50:
								instance.guild_name = ProtocolParser.ReadString(stream);
								continue;
							case 56:
								instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
								continue;
							case 66:
								// Each creature is read through its own length prefix and then
								// appended. If no key 66 appears, the list stays as it was.
								instance.creature_list.Add(Creature.DeserializeLengthDelimited(stream));
								continue;
							case 74:
								// Items are appended in the order they arrive on the wire, the
								// same way as creatures.
								instance.item_list.Add(Item.DeserializeLengthDelimited(stream));
								continue;
						}

						// An unlisted key is decoded in full. Field 0 aborts, and any other field
						// is skipped by its wire type.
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
					// Position beyond limit means a value or nested element ran past the dueler's
					// declared end.
					if (stream.Position != limit)
						throw new InvalidOperationException("Read past max limit");
					return instance;
				}

				/// <summary>
				/// Numbers and flags are always written; a null string, bytes or message is left out, and
				/// each list element gets its own key.
				/// </summary>
				public static void Serialize(Stream stream, DuelerInfo instance)
				{
					stream.WriteByte(8);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
					// Null strings are left out; an empty string is still written with length 0.
					if (instance.nickname != null)
					{
						stream.WriteByte(18);
						ProtocolParser.WriteString(stream, instance.nickname);
					}
					stream.WriteByte(24);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
					stream.WriteByte(32);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
					stream.WriteByte(40);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.ladder_score);
					if (instance.guild_name != null)
					{
						stream.WriteByte(50);
						ProtocolParser.WriteString(stream, instance.guild_name);
					}
					stream.WriteByte(56);
					ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_mark);
					// Each creature is written as key 66 followed by its length-delimited bytes,
					// so an empty list writes nothing and reads back as empty.
					if (instance.creature_list != null)
					{
						foreach (Creature item in instance.creature_list)
						{
							stream.WriteByte(66);
							Creature.SerializeLengthDelimited(stream, item);
						}
					}
					if (instance.item_list != null)
					{
						foreach (Item item in instance.item_list)
						{
							stream.WriteByte(74);
							Item.SerializeLengthDelimited(stream, item);
						}
					}
				}

				public static byte[] SerializeToBytes(DuelerInfo instance)
				{
					using (var ms = new MemoryStream())
					{
						Serialize(ms, instance);
						return ms.ToArray();
					}
				}

				public static void SerializeLengthDelimited(Stream stream, DuelerInfo instance)
				{
					// The dueler body is built first so its length can be written before it.
					byte[] bytes = SerializeToBytes(instance);
					ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
					stream.Write(bytes, 0, bytes.Length);
				}
			}

			/// <summary>
			/// This is null when a snapshot was read without field 1, because the constructor does
			/// not create either side.
			/// </summary>
			public DuelerInfo blue_dueler { get; set; }

			public DuelerInfo red_dueler { get; set; }

			public List<Command> commands { get; set; }

			public DuelSnapshot()
			{
				// Only commands is preset. blue_dueler and red_dueler stay null until they are
				// read or assigned.
				commands = new List<Command>();
			}

			public static DuelSnapshot Deserialize(Stream stream)
			{
				DuelSnapshot instance = new DuelSnapshot();
				Deserialize(stream, instance);
				return instance;
			}

			public static DuelSnapshot DeserializeLengthDelimited(Stream stream)
			{
				DuelSnapshot instance = new DuelSnapshot();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static DuelSnapshot DeserializeLength(Stream stream, int length)
			{
				DuelSnapshot instance = new DuelSnapshot();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static DuelSnapshot Deserialize(byte[] buffer)
			{
				DuelSnapshot instance = new DuelSnapshot();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Reuse appends decoded commands after any already present, and replaces a side only
			/// when its key appears.
			/// </summary>
			public static DuelSnapshot Deserialize(byte[] buffer, DuelSnapshot instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static DuelSnapshot Deserialize(Stream stream, DuelSnapshot instance)
			{
				// The stream must report Length, and everything after Position is read as one
				// snapshot.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static DuelSnapshot DeserializeLengthDelimited(Stream stream, DuelSnapshot instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			public static DuelSnapshot DeserializeLength(Stream stream, int length, DuelSnapshot instance)
			{
				// This is an absolute end position. Each nested read advances Position by its own
				// prefixed length, so the loop resumes exactly after a child.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 10:
							// If key 10 appears again, the later dueler replaces blue_dueler; the
							// two are not merged.
							instance.blue_dueler = DuelerInfo.DeserializeLengthDelimited(stream);
							continue;
						case 18:
							instance.red_dueler = DuelerInfo.DeserializeLengthDelimited(stream);
							continue;
						case 26:
							// Commands are appended in wire order, so they come back in the order
							// Serialize wrote them.
							instance.commands.Add(Command.DeserializeLengthDelimited(stream));
							continue;
					}

					// Unlisted fields are skipped by wire type after a full key decode, and field
					// 0 aborts.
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
				// Position beyond limit means a nested message crossed the snapshot's declared
				// end.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, DuelSnapshot instance)
			{
				// A null side is left out, and a reader then leaves that side null.
				if (instance.blue_dueler != null)
				{
					stream.WriteByte(10);
					DuelerInfo.SerializeLengthDelimited(stream, instance.blue_dueler);
				}
				if (instance.red_dueler != null)
				{
					stream.WriteByte(18);
					DuelerInfo.SerializeLengthDelimited(stream, instance.red_dueler);
				}
				if (instance.commands != null)
				{
					// Each command gets its own key 26, so the list needs no count on the wire.
					foreach (Command item in instance.commands)
					{
						stream.WriteByte(26);
						Command.SerializeLengthDelimited(stream, item);
					}
				}
			}

			public static byte[] SerializeToBytes(DuelSnapshot instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, DuelSnapshot instance)
			{
				// Lengths nest: the snapshot body already holds each dueler's prefix and bytes,
				// and this adds one more prefix for the whole snapshot. For example, a 300-byte
				// body gets a two-byte varint prefix, because a varint holds seven bits per byte
				// and 300 exceeds 127.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
