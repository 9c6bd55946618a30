/*
 * Reads a message of six boolean flags in protocol buffer wire format, from a stream or from a
 * byte array. The byte-array overloads and the single-argument stream overload create or take an
 * instance and hand it to Deserialize(stream, instance). That method first sets every flag to
 * true, then reads one-byte keys until the stream ends and assigns each flag whose key appears. So
 * a flag missing from the input comes out true, and only an explicit false clears it. The field ID
 * constants are the field numbers that those key bytes encode.
 */
using System;
using System.IO;

namespace creatures
{
    public partial class Response
    {
        
        [global::System.Serializable]
        public partial class ContentsControl
        {
        public ContentsControl()
        {
        }
            
            /// <summary>
            /// A key byte is the field number shifted left three bits, OR'd with the wire type.
            /// Field 1 with varint type 0 gives key 8, and field 6 gives 48, as in the reader's
            /// switch.
            /// </summary>
            public const int adventFieldID = 1;
            
            public const int ruinsFieldID = 2;
            
            public const int challenge_towerFieldID = 3;
            
            public const int challenge_arenaFieldID = 4;
            
            public const int hard_modeFieldID = 5;
            
            public const int hell_modeFieldID = 6;
            
            /// <summary>
            /// Reads until the stream ends, so the stream must hold this one message only. Any
            /// bytes after it would be parsed as more fields of the same instance.
            /// </summary>
            public static ContentsControl Deserialize(global::System.IO.Stream stream)
            {
                ContentsControl instance = new ContentsControl();
                Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read an object, DOES NOT SUPPORT NULL
            /// </summary>
            public static ContentsControl DeserializeLengthDelimited(System.IO.Stream stream)
            {
                ContentsControl instance = new ContentsControl();
                ContentsControl.DeserializeLengthDelimited(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read the given number of bytes, DOES NOT SUPPORT NULL
            /// </summary>
            public static ContentsControl DeserializeLength(System.IO.Stream stream, int length)
            {
                ContentsControl instance = new ContentsControl();
                ContentsControl.DeserializeLength(stream, length, instance);
                return instance;
            }
            
            /// <summary>
            /// Create an instance from the serialized bytes
            /// </summary>
            public static ContentsControl Deserialize(byte[] buffer)
            {
                // The MemoryStream wraps the given array and is disposed as soon as parsing
                // returns. An empty array yields an instance with all six flags true.
                var instance = new ContentsControl();
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    ContentsControl.Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Create an instance from the serialized bytes (returns given instance if the bytes are zero length)
            /// </summary>
            public static ContentsControl Deserialize(byte[] buffer, ContentsControl instance)
            {
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    ContentsControl.Deserialize(stream, instance);
                return instance;
            }
            
            public static ContentsControl Deserialize(global::System.IO.Stream stream, ContentsControl instance)
            {
                // Defaults are applied before any byte is read. This also overwrites whatever a
                // reused instance held, so reading an empty stream resets all six flags to true.
                instance.advent = true;
                instance.ruins = true;
                instance.challenge_tower = true;
                instance.challenge_arena = true;
                instance.hard_mode = true;
                instance.hell_mode = true;
                while(true)
                {
                    // ReadByte returns -1 only at the end of the stream, which is the normal way
                    // this loop ends. The six known keys all fit in one byte because their field
                    // numbers are below 16.
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        break;
                    switch(keyByte)
                    {
                        // Key 8 is field 1 with wire type 0. ReadBool consumes the varint that
                        // follows it.
                        case 8:
                            instance.advent = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
                            continue;
                        case 16:
                            instance.ruins = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
                            continue;
                        case 24:
                            instance.challenge_tower = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
                            continue;
                        case 32:
                            instance.challenge_arena = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
                            continue;
                        case 40:
                            instance.hard_mode = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
                            continue;
                        case 48:
                            instance.hell_mode = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
                            continue;
                        // Any other key, such as 56 (field 7, varint) or a key longer than one
                        // byte, is decoded in full and its value is skipped. Unknown fields
                        // therefore do not stop parsing.
                        default:
                            {
                                var key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
                                // Field number 0 never occurs in valid wire data, so seeing it
                                // means the reader has lost its place. Throwing here stops it from
                                // skipping by a meaningless length.
                                if (key.Field == 0)
                                    throw new global::System.IO.InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                                global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
                                continue;
                            }
                    }
                }
                return instance;
            }
        }
    }
}
