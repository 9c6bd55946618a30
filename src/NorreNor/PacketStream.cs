using System;
using System.Buffers.Binary;
using System.IO;

namespace NorreNor
{
    /// <summary>
    /// The wire framing: every packet is a HeaderPacket of five little-endian ints (20 bytes:
    /// size, encryption, rmi_id, sender, receiver), where size counts the body only, followed by
    /// size bytes of body.
    /// </summary>
    public static class PacketStream
    {
        public const int HeaderSize = 20;

        public static void Write(Stream stream, HeaderPacket header, byte[] body)
        {
            var packet = new byte[HeaderSize + body.Length];
            header.size = body.Length;
            WriteInt(packet, 0, header.size);
            WriteInt(packet, 4, header.encryption);
            WriteInt(packet, 8, header.rmi_id);
            WriteInt(packet, 12, header.sender);
            WriteInt(packet, 16, header.receiver);
            Buffer.BlockCopy(body, 0, packet, HeaderSize, body.Length);
            stream.Write(packet, 0, packet.Length);
            stream.Flush();
        }

        /// <summary>
        /// Blocks until a whole packet is read. Returns false when the stream ends cleanly before a
        /// header starts; a stream that ends inside a packet throws EndOfStreamException.
        /// </summary>
        public static bool Read(Stream stream, out HeaderPacket header, out byte[] body)
        {
            header = new HeaderPacket();
            body = null;
            var head = new byte[HeaderSize];
            if (!ReadFully(stream, head, true)) return false;

            header.size = ReadInt(head, 0);
            header.encryption = ReadInt(head, 4);
            header.rmi_id = ReadInt(head, 8);
            header.sender = ReadInt(head, 12);
            header.receiver = ReadInt(head, 16);
            if (header.size < 0) throw new InvalidDataException("negative packet size " + header.size);

            body = new byte[header.size];
            ReadFully(stream, body, false);
            return true;
        }

        static bool ReadFully(Stream stream, byte[] buffer, bool mayEnd)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    if (mayEnd && read == 0) return false;
                    throw new EndOfStreamException("connection closed inside a packet");
                }
                read += count;
            }
            return true;
        }

        static int ReadInt(byte[] buffer, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(offset));
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            BinaryPrimitives.WriteInt32LittleEndian(buffer.AsSpan(offset), value);
        }
    }
}
