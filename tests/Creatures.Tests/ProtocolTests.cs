/*
 * Round-trips creatures.Response through its generated protocol-buffer code. One test fills fields
 * of several kinds (negative and large integers, a string, a nested message, repeated messages
 * with an optional nested one, repeated ints) and checks that each reads back equal. The other
 * writes two unknown fields ahead of a real one and checks that reading skips them.
 */
using System.IO;
using creatures;
using SilentOrbit.ProtocolBuffers;
using Xunit;

namespace Creatures.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void ResponseWithSeveralKindsOfFieldReadsBackEqual()
        {
            var sent = new Response();
            // A negative value checks that the sign survives the varint encoding.
            sent.error_code = -3;
            sent.server_gold = 1234567;
            sent.end_popup_web_view_url = "http://127.0.0.1/notice";
            sent.server_info = new Response.ServerInfo { server_ip = "127.0.0.1", server_port = 9001, user_id = 42 };
            sent.rewards.Add(new Response.Reward { type = 2, value = 500 });
            sent.rewards.Add(new Response.Reward { type = 5, value = 7, item = new Item() });
            sent.first_purchase_index.Add(3);
            // 3 fits in one varint byte and 300 needs two, so the repeated ints cover both
            // lengths.
            sent.first_purchase_index.Add(300);

            Response read = Response.Deserialize(Response.SerializeToBytes(sent));

            Assert.Equal(-3, read.error_code);
            Assert.Equal(1234567, read.server_gold);
            Assert.Equal("http://127.0.0.1/notice", read.end_popup_web_view_url);
            Assert.Equal("127.0.0.1", read.server_info.server_ip);
            Assert.Equal(9001, read.server_info.server_port);
            Assert.Equal(42, read.server_info.user_id);
            Assert.Equal(2, read.rewards.Count);
            Assert.Equal(500, read.rewards[0].value);
            Assert.Equal(5, read.rewards[1].type);
            Assert.NotNull(read.rewards[1].item);
            // A nested message that was never set reads back as null, while the set one is
            // present.
            Assert.Null(read.rewards[0].item);
            Assert.Equal(new[] { 3, 300 }, read.first_purchase_index);
        }

        [Fact]
        public void ReaderSkipsAFieldItDoesNotKnow()
        {
            var stream = new MemoryStream();
            // Unknown field 2000 is length-delimited, so the reader must skip the whole string.
            ProtocolParser.WriteKey(stream, new Key(2000, Wire.LengthDelimited));
            ProtocolParser.WriteString(stream, "from a newer server");
            // Unknown field 2001 holds ulong.MaxValue, the longest varint (ten bytes), which the
            // reader must pass over byte by byte.
            ProtocolParser.WriteKey(stream, new Key(2001, Wire.Varint));
            ProtocolParser.WriteUInt64(stream, ulong.MaxValue);
            // The real message is written after the unknown fields. Protocol-buffer messages read
            // as one when concatenated, so server_gem must still come through.
            Response.Serialize(stream, new Response { server_gem = 77 });

            Response read = Response.Deserialize(stream.ToArray());

            Assert.Equal(77, read.server_gem);
        }
    }
}
