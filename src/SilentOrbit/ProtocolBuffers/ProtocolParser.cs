/*
 * Encodes and decodes the base-128 varints, field keys and length-prefixed bytes that the
 * generated message classes read and write. A key is a varint holding field << 3 | wire type.
 * ToKey splits it into a Key, and WriteKey joins it back. All integer reads share ReadVarint, and
 * strings go through ReadBytes and WriteBytes as UTF-8 behind a varint length. SkipKey lets a
 * reader pass over a field it does not know by using only its wire type.
 */
using System;
using System.IO;
using System.Text;

namespace SilentOrbit.ProtocolBuffers
{
    /// <summary>
    /// A field key: the field number and the wire type that follows it.
    /// </summary>
    public class Key
    {
        public uint Field { get; set; }

        public Wire WireType { get; set; }

        public Key(uint field, Wire wireType)
        {
            Field = field;
            WireType = wireType;
        }
    }

    /// <summary>
    /// Reads and writes the protocol buffers wire format that the generated message code calls:
    /// base-128 varints, keys, length-delimited strings and bytes, and skipping of unknown fields.
    /// </summary>
    public static class ProtocolParser
    {
        public static Key ReadKey(Stream stream)
        {
            return ToKey(ReadUInt32(stream));
        }

        /// <summary>
        /// The first byte has already been read from the stream; a key above 127 goes on in the
        /// bytes after it.
        /// </summary>
        public static Key ReadKey(byte firstByte, Stream stream)
        {
            // A key byte under 0x80 is complete on its own. A set high bit means more varint bytes
            // follow.
            if (firstByte < 0x80)
                return ToKey(firstByte);
            // Continues the varint with the first byte's seven bits as the value so far and the
            // shift at 7. Bytes 0x88 0x01 give 8 | 1<<7 = 136, which is field 17 with wire type 0.
            return ToKey((uint)ReadVarint(stream, (ulong)(firstByte & 0x7F), 7));
        }

        static Key ToKey(uint value)
        {
            // The low three bits are the wire type and the rest is the field number. 26 splits
            // into field 3, wire 2.
            return new Key(value >> 3, (Wire)(value & 7));
        }

        public static void WriteKey(Stream stream, Key key)
        {
            // Inverse of ToKey: field 5 with wire type 0 is written as 40.
            WriteUInt32(stream, (key.Field << 3) | (uint)key.WireType);
        }

        public static void SkipKey(Stream stream, Key key)
        {
            // Each wire type fixes how much to pass over. A varint is read and discarded, fixed
            // types take 8 or 4 bytes, and a length-delimited field reads its own length prefix
            // first.
            switch (key.WireType)
            {
                case Wire.Varint:
                    ReadUInt64(stream);
                    return;
                case Wire.Fixed64:
                    Skip(stream, 8);
                    return;
                case Wire.LengthDelimited:
                    Skip(stream, ReadUInt32(stream));
                    return;
                case Wire.Fixed32:
                    Skip(stream, 4);
                    return;
                default:
                    // A wire type without a known size cannot be skipped, so reading stops here.
                    throw new NotSupportedException("Unknown wire type: " + key.WireType);
            }
        }

        static void Skip(Stream stream, long count)
        {
            if (stream.CanSeek)
            {
                // Seeking past the end of a stream does not fail by itself, so the remaining
                // length is checked first.
                if (stream.Position + count > stream.Length)
                    throw new EndOfStreamException();
                stream.Seek(count, SeekOrigin.Current);
                return;
            }
            // A stream that cannot seek is read one byte at a time and the bytes are discarded.
            for (long i = 0; i < count; i++)
                if (stream.ReadByte() < 0)
                    throw new EndOfStreamException();
        }

        public static ulong ReadUInt64(Stream stream)
        {
            return ReadVarint(stream, 0, 0);
        }

        static ulong ReadVarint(Stream stream, ulong value, int shift)
        {
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new EndOfStreamException();
                // The shift is checked after the byte is read. Ten bytes reach shift 63, and an
                // eleventh byte arrives with shift 70 and throws.
                if (shift >= 64)
                    throw new InvalidDataException("Varint longer than 10 bytes");
                // Each byte adds seven bits, lowest first. Bytes 0xAC 0x02 give 0x2C | 2<<7 = 44 +
                // 256 = 300.
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                    return value;
                shift += 7;
            }
        }

        public static uint ReadUInt32(Stream stream)
        {
            // Any bits above 32 are dropped.
            return (uint)ReadUInt64(stream);
        }

        public static bool ReadBool(Stream stream)
        {
            // Any nonzero varint counts as true.
            return ReadUInt64(stream) != 0;
        }

        public static byte[] ReadBytes(Stream stream)
        {
            int length = (int)ReadUInt32(stream);
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                // Read may return fewer bytes than asked, so the loop repeats until the buffer is
                // full. A length of 0 returns an empty array.
                int n = stream.Read(buffer, read, length - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        public static string ReadString(Stream stream)
        {
            return Encoding.UTF8.GetString(ReadBytes(stream));
        }

        public static void WriteUInt64(Stream stream, ulong value)
        {
            while (value >= 0x80)
            {
                // Writes seven bits at a time with the high bit set while more follow. 300 becomes
                // 0xAC then 0x02.
                stream.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            stream.WriteByte((byte)value);
        }

        public static void WriteUInt32(Stream stream, uint value)
        {
            WriteUInt64(stream, value);
        }

        public static void WriteBool(Stream stream, bool value)
        {
            // One byte, the same bytes a varint 0 or 1 would give.
            stream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public static void WriteBytes(Stream stream, byte[] value)
        {
            // The prefix is the byte count, so ReadBytes knows how much to read.
            WriteUInt32(stream, (uint)value.Length);
            stream.Write(value, 0, value.Length);
        }

        public static void WriteString(Stream stream, string value)
        {
            // The prefix counts UTF-8 bytes, not characters, so a character that encodes to three
            // bytes adds 3.
            WriteBytes(stream, Encoding.UTF8.GetBytes(value));
        }
    }
}
