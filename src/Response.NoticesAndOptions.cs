/*
 * Reads and writes four message classes nested in Response using the Protocol Buffers wire format:
 * a server notice, an event region's bonuses and time window, a group of six integer view values,
 * and a popup item. Each class keeps its values in auto-properties. In EventRegion, OptionView and
 * PopupItem, every Deserialize overload ends in one of three loops. Each loop reads a key byte,
 * matches the known tags by their literal byte value, and hands any other key to ProtocolParser to
 * check and skip. On the writing side, Serialize writes fields in ascending field order straight
 * into the target stream, and SerializeToBytes captures that output as an array.
 * SerializeLengthDelimited puts a varint length in front of that array, which is the framing
 * DeserializeLengthDelimited reads back.
 */
using System;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;
namespace creatures
{
  //===response Data Structure===
  [System.Serializable]
  public partial class Response
  {
    [System.Serializable]
    public partial class ServerNotice
    {
      /// <summary>
      /// Numbered from 1 with no zero member. A newly constructed ServerNotice therefore holds
      /// notice_type 0, which matches no named value, and Serialize still writes it as varint 0.
      /// </summary>
      public enum NoticeType
      {
        
        POPUP = 1,
        WEBVIEW = 2,
        CHAT = 3,
        MAINTENANCE = 4
      }
      
      public Response.ServerNotice.NoticeType notice_type { get; set; }
      
      public string title { get; set; }
      
      public string content { get; set; }
      
      public string url { get; set; }
      
      /// <summary>
      /// Sent as field 5 under key 40. A negative value is sign-extended by the cast to UInt64 and
      /// takes ten varint bytes.
      /// </summary>
      public long remain_time { get; set; }
      /// <summary>
      /// Field 6 under key 48. It is always written, including when it is false.
      /// </summary>
      public bool active { get; set; }
    
      /// <summary>
      /// Writes the notice directly into stream in field order 1 to 6. notice_type, remain_time and
      /// active are always written. Each string is written only when it is not null: a null string
      /// leaves no bytes, while an empty string still writes its key and a zero length. Every
      /// property of instance is read, so instance must not be null.
      /// </summary>
      public static void Serialize(Stream stream, Response.ServerNotice instance)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          // Key byte 8 is field 1 with wire type 0 (varint), because 1 << 3 | 0 = 8. The enum
          // value is cast to UInt64 before encoding.
          stream.WriteByte(8);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.notice_type);
          if(instance.title != null)
          {
            // The key byte for title is taken from try_raid_infoFieldID. The text is written as
            // UTF-8 bytes in length-delimited form by WriteBytes.
            stream.WriteByte(try_raid_infoFieldID);
          ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.title));
          }
          if(instance.content != null)
          {
            stream.WriteByte(event_dungeon_listFieldID);
          ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.content));
          }
          if(instance.url != null)
          {
            stream.WriteByte(commandFieldID);
          ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.url));
          }
          // 40 = 5 << 3 | 0, which marks field 5 as a varint.
          stream.WriteByte(40);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.remain_time);
          // 48 = 6 << 3 | 0. WriteBool writes the bool as a one-byte varint.
          stream.WriteByte(48);
          ProtocolParser.WriteBool(stream, instance.active);
        }
      }


      /// <summary>
      /// Runs Serialize into a new MemoryStream and returns its contents. The array holds the bare
      /// message with no length prefix.
      /// </summary>
      public static byte[] SerializeToBytes(Response.ServerNotice instance)
      {
        using (var ms = new MemoryStream())
        {
          Serialize(ms, instance);
          return ms.ToArray();
        }
      }

      /// <summary>
      /// Writes the byte count as a varint and then the bytes themselves. For example, a 12-byte
      /// message goes out as the single byte 12 followed by those 12 bytes. The message is built
      /// into an array first because its length has to be known before anything is written.
      /// </summary>
      public static void SerializeLengthDelimited(Stream stream, Response.ServerNotice instance)
      {
        byte[] buffer = SerializeToBytes(instance);
        ProtocolParser.WriteUInt32(stream, (uint)buffer.Length);
        stream.Write(buffer, 0, buffer.Length);
      }
    }
  }
}
namespace creatures
{
  //===response Data Structure===
  public partial class Response
  {
    [System.Serializable]
    public partial class EventRegion
    {
      /// <summary>
      /// Field numbers 1 to 8, all varints. The readers match each field by the key byte field
      /// &lt;&lt; 3; for example, crystal_bonusFieldID 8 gives key 64.
      /// </summary>
      public const int region_indexFieldID = 1;
      public const int action_point_bonusFieldID = 2;
      public const int exp_bonusFieldID = 3;
      public const int gold_bonusFieldID = 4;
      public const int drop_bonusFieldID = 5;
      public const int start_timeFieldID = 6;
      public const int end_timeFieldID = 7;
      public const int crystal_bonusFieldID = 8;
      public int region_index { get; set; }
      
      public int action_point_bonus { get; set; }
      
      public int exp_bonus { get; set; }
      
      public int gold_bonus { get; set; }
      
      public int drop_bonus { get; set; }
      
      public long start_time { get; set; }
      
      public long end_time { get; set; }
      public int crystal_bonus { get; set; }
      
      public EventRegion()
      {
      }
      
      /// <summary>
      /// Creates a new EventRegion and fills it from stream until the stream ends. Key handling is
      /// described on the Deserialize(Stream, EventRegion) overload.
      /// </summary>
      public static Response.EventRegion Deserialize(Stream stream)
      {
        Response.EventRegion instance = new Response.EventRegion();
        Deserialize(stream, instance);
        return instance;
      }
      
      /// <summary>
      /// Expects a varint length before the message, in the form SerializeLengthDelimited writes.
      /// </summary>
      public static Response.EventRegion DeserializeLengthDelimited(Stream stream)
      {
        Response.EventRegion instance = new Response.EventRegion();
        DeserializeLengthDelimited(stream, instance);
        return instance;
      }
      
      /// <summary>
      /// Parses exactly length bytes from the current position, for callers that already know the
      /// message size.
      /// </summary>
      public static Response.EventRegion DeserializeLength(Stream stream, int length)
      {
        Response.EventRegion instance = new Response.EventRegion();
        DeserializeLength(stream, length, instance);
        return instance;
      }
            
      /// <summary>
      /// Wraps buffer in a MemoryStream, so the whole array is read as one message with no length
      /// prefix.
      /// </summary>
      public static Response.EventRegion Deserialize(byte[] buffer)
      {
        Response.EventRegion instance = new Response.EventRegion();
        using (var ms = new MemoryStream(buffer))
          Deserialize(ms, instance);
        return instance;
      }

      /// <summary>
      /// Works like the one-argument form but fills the caller's instance. Any field missing from
      /// buffer keeps its earlier value.
      /// </summary>
      public static Response.EventRegion Deserialize(byte[] buffer, Response.EventRegion instance)
      {
        using (var ms = new MemoryStream(buffer))
          Deserialize(ms, instance);
        return instance;
      }
      
      /// <summary>
      /// Reads fields until ReadByte returns -1, so the stream must hold this one message and
      /// nothing after it. Each recognised key byte sets its property. A field that appears twice
      /// keeps the last value, and a field that never appears keeps whatever the instance already
      /// held.
      /// </summary>
      public static Response.EventRegion Deserialize(Stream stream, Response.EventRegion instance)
      {
        while (true)
        {
          // Field numbers up to 15 with wire type 0 fit in one key byte. A single byte is
          // therefore enough to match every known field in this class.
          int key = stream.ReadByte();
          if(key == -1)
            break;
          switch (key)
          {
            case 8:
              // The varint is read as 64 bits and cast to int, which keeps the low 32 bits. A
              // negative int written as a ten-byte sign-extended varint therefore comes back as
              // the same negative value.
              instance.region_index = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.action_point_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.exp_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 32:
              instance.gold_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 40:
              instance.drop_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.start_time = (long)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 56:
              instance.end_time = (long)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 64:
              instance.crystal_bonus = (int)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          // Any other byte starts a key this switch does not match. ReadKey decodes the full key
          // starting from this byte, and SkipKey steps over the value according to its wire type,
          // so unknown fields are skipped instead of rejected.
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            // Protocol Buffers does not allow field number 0. Reaching it means the reader has
            // lost its place in the data.
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
              
        return instance;
      }
      
      /// <summary>
      /// Reads a varint length and parses only up to Position plus that length, so the stream must
      /// support Position. For example, if the prefix is 10 and ends at position 3, the limit is 13
      /// and parsing stops once Position reaches 13.
      /// </summary>
      public static Response.EventRegion DeserializeLengthDelimited(Stream stream, Response.EventRegion instance)
      {
        long limit = ProtocolParser.ReadUInt32(stream);
        limit += stream.Position;
        while (stream.Position < limit)
        {
          int key = stream.ReadByte();
          // Running out of data before the limit means the prefix promised more bytes than exist.
          // Here that is an error, whereas the unbounded reader treats end of stream as the normal
          // end of the message.
          if (key == -1)
            throw new EndOfStreamException();
          switch (key)
          {
            case 8:
              instance.region_index = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.action_point_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.exp_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 32:
              instance.gold_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 40:
              instance.drop_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.start_time = (long)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 56:
              instance.end_time = (long)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 64:
              instance.crystal_bonus = (int)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
        // A value that runs across the limit leaves Position past it. That case throws instead of
        // returning a message read partly from the next data.
        if(stream.Position != limit)
          throw new System.InvalidOperationException("Read past max limit");
        
        return instance;
      }
      
      /// <summary>
      /// Works like DeserializeLengthDelimited, but the caller supplies the length. A length of 0
      /// skips the loop and returns the instance unchanged.
      /// </summary>
      public static Response.EventRegion DeserializeLength(Stream stream, int length, Response.EventRegion instance)
      {
        long limit = stream.Position + length;
        while (stream.Position < limit)
        {
          int key = stream.ReadByte();
          if (key == -1)
            throw new EndOfStreamException();
          switch (key)
          {
            case 8:
              instance.region_index = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.action_point_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.exp_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 32:
              instance.gold_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 40:
              instance.drop_bonus = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.start_time = (long)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 56:
              instance.end_time = (long)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 64:
              instance.crystal_bonus = (int)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
        if(stream.Position != limit)
          throw new System.InvalidOperationException("Read past max limit");
        
        return instance;
      }
      
      /// <summary>
      /// Writes all eight fields in order 1 to 8, including zeros, because no value is compared
      /// with a default. The key bytes for fields 2, 3, 4, 7 and 8 come from guild_listFieldID,
      /// dungeon_infoFieldID, changed_deck_infoFieldID, server_raid_pointFieldID and
      /// duel_recordsFieldID. The readers in this class match those fields only by the literal
      /// bytes 16, 24, 32, 56 and 64.
      /// </summary>
      public static void Serialize(Stream stream, Response.EventRegion instance)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          stream.WriteByte(8);
          // The int is cast to UInt64 with sign extension. region_index -1 therefore takes ten
          // varint bytes, while values from 0 to 127 take one byte.
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.region_index);
          stream.WriteByte(guild_listFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.action_point_bonus);
          stream.WriteByte(dungeon_infoFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.exp_bonus);
          stream.WriteByte(changed_deck_infoFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.gold_bonus);
          stream.WriteByte(40);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.drop_bonus);
          stream.WriteByte(48);
          // start_time and end_time are longs and keep all 64 bits through the UInt64 cast. The
          // reader casts them back to long.
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.start_time);
          stream.WriteByte(server_raid_pointFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.end_time);
          stream.WriteByte(duel_recordsFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.crystal_bonus);
        }
      }
      
      
      /// <summary>
      /// Serializes into a new MemoryStream and returns the bytes without a length prefix.
      /// </summary>
      public static byte[] SerializeToBytes(Response.EventRegion instance)
      {
        using (var ms = new MemoryStream())
        {
          Serialize(ms, instance);
          return ms.ToArray();
        }
      }
      
      /// <summary>
      /// Writes the varint byte count and then the message, which is the framing
      /// DeserializeLengthDelimited reads.
      /// </summary>
      public static void SerializeLengthDelimited(Stream stream, Response.EventRegion instance)
      {
        byte[] buffer = SerializeToBytes(instance);
        ProtocolParser.WriteUInt32(stream, (uint)buffer.Length);
        stream.Write(buffer, 0, buffer.Length);
      }
    }
  }
}
namespace creatures
{
  //===response Data Structure===
  public partial class Response
  {
    [System.Serializable]
    public partial class OptionView
    {
      /// <summary>
      /// Field numbers 1 to 6, all varint ints. The readers match them by the key bytes 8, 16, 24,
      /// 32, 40 and 48.
      /// </summary>
      public const int option_viewFieldID = 1;
      public const int info_viewFieldID = 2;
      public const int provision_viewFieldID = 3;
      public const int popup_viewFieldID = 4;
      public const int sms_purchase_viewFieldID = 5;
      public const int sns_friend_viewFieldID = 6;
      public int option_view { get; set; }
      
      public int info_view { get; set; }
      
      public int provision_view { get; set; }
      
      public int popup_view { get; set; }
      
      public int sms_purchase_view { get; set; }
      public int sns_friend_view { get; set; }
      
      public OptionView()
      {
      }
      
      /// <summary>
      /// These factory overloads follow EventRegion's pattern: each creates a new OptionView and
      /// passes it to the matching filling method below.
      /// </summary>
      public static Response.OptionView Deserialize(Stream stream)
      {
        Response.OptionView instance = new Response.OptionView();
        Deserialize(stream, instance);
        return instance;
      }
      
      public static Response.OptionView DeserializeLengthDelimited(Stream stream)
      {
        Response.OptionView instance = new Response.OptionView();
        DeserializeLengthDelimited(stream, instance);
        return instance;
      }
      
      public static Response.OptionView DeserializeLength(Stream stream, int length)
      {
        Response.OptionView instance = new Response.OptionView();
        DeserializeLength(stream, length, instance);
        return instance;
      }
            
      public static Response.OptionView Deserialize(byte[] buffer)
      {
        Response.OptionView instance = new Response.OptionView();
        using (var ms = new MemoryStream(buffer))
          Deserialize(ms, instance);
        return instance;
      }

      public static Response.OptionView Deserialize(byte[] buffer, Response.OptionView instance)
      {
        using (var ms = new MemoryStream(buffer))
          Deserialize(ms, instance);
        return instance;
      }
      
      /// <summary>
      /// Same loop as EventRegion's reader, with six fields. Reading stops only at end of stream,
      /// so any bytes after this message are parsed as more fields of it and can overwrite values.
      /// </summary>
      public static Response.OptionView Deserialize(Stream stream, Response.OptionView instance)
      {
        while (true)
        {
          // A single key byte covers fields 1 to 6 with wire type 0. Longer keys fall through to
          // ReadKey below.
          int key = stream.ReadByte();
          if(key == -1)
            break;
          switch (key)
          {
            case 8:
              instance.option_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.info_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.provision_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 32:
              instance.popup_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 40:
              instance.sms_purchase_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.sns_friend_view = (int)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
              
        return instance;
      }
      
      /// <summary>
      /// Bounded by a varint length prefix. The stream must report Position, and overshooting the
      /// limit throws InvalidOperationException.
      /// </summary>
      public static Response.OptionView DeserializeLengthDelimited(Stream stream, Response.OptionView instance)
      {
        long limit = ProtocolParser.ReadUInt32(stream);
        limit += stream.Position;
        while (stream.Position < limit)
        {
          int key = stream.ReadByte();
          // End of stream inside the declared length is an error here, unlike in the unbounded
          // reader.
          if (key == -1)
            throw new EndOfStreamException();
          switch (key)
          {
            case 8:
              instance.option_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.info_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.provision_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 32:
              instance.popup_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 40:
              instance.sms_purchase_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.sns_friend_view = (int)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
        if(stream.Position != limit)
          throw new System.InvalidOperationException("Read past max limit");
        
        return instance;
      }
      
      /// <summary>
      /// Parses length bytes from the current position. A length of 0 reads nothing and returns
      /// instance unchanged.
      /// </summary>
      public static Response.OptionView DeserializeLength(Stream stream, int length, Response.OptionView instance)
      {
        long limit = stream.Position + length;
        while (stream.Position < limit)
        {
          int key = stream.ReadByte();
          if (key == -1)
            throw new EndOfStreamException();
          switch (key)
          {
            case 8:
              instance.option_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.info_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.provision_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 32:
              instance.popup_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 40:
              instance.sms_purchase_view = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.sns_friend_view = (int)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
        if(stream.Position != limit)
          throw new System.InvalidOperationException("Read past max limit");
        
        return instance;
      }
      
      /// <summary>
      /// Writes all six values in field order without checking for defaults. The key bytes for
      /// fields 2 to 4 use the same named constants as EventRegion.Serialize, while the readers
      /// here match those fields only as 16, 24 and 32.
      /// </summary>
      public static void Serialize(Stream stream, Response.OptionView instance)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          stream.WriteByte(8);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.option_view);
          stream.WriteByte(guild_listFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.info_view);
          stream.WriteByte(dungeon_infoFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.provision_view);
          stream.WriteByte(changed_deck_infoFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.popup_view);
          stream.WriteByte(40);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.sms_purchase_view);
          stream.WriteByte(48);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.sns_friend_view);
        }
      }
      
      
      /// <summary>
      /// Returns the serialized message as an array with no length prefix.
      /// </summary>
      public static byte[] SerializeToBytes(Response.OptionView instance)
      {
        using (var ms = new MemoryStream())
        {
          Serialize(ms, instance);
          return ms.ToArray();
        }
      }
      
      /// <summary>
      /// Writes a varint length followed by the message bytes.
      /// </summary>
      public static void SerializeLengthDelimited(Stream stream, Response.OptionView instance)
      {
        byte[] buffer = SerializeToBytes(instance);
        ProtocolParser.WriteUInt32(stream, (uint)buffer.Length);
        stream.Write(buffer, 0, buffer.Length);
      }
    }
  }
}
namespace creatures
{
  //===response Data Structure===
  public partial class Response
  {
    [System.Serializable]
    public partial class PopupItem
    {
      /// <summary>
      /// Field 4 (url) is the only length-delimited field, so its key byte is 4 &lt;&lt; 3 | 2 =
      /// 34. All the other fields are varints.
      /// </summary>
      public const int seqFieldID = 1;
      public const int shop_indexFieldID = 2;
      public const int popup_typeFieldID = 3;
      public const int urlFieldID = 4;
      public const int first_periodFieldID = 5;
      public const int second_periodFieldID = 6;
      public const int last_purchased_timeFieldID = 7;
      public int seq { get; set; }
      
      public int shop_index { get; set; }
      
      public int popup_type { get; set; }
      
      public string url { get; set; }
      
      public int first_period { get; set; }
      
      public int second_period { get; set; }
      /// <summary>
      /// Sent as field 7. It passes through the UInt64 cast without losing bits.
      /// </summary>
      public long last_purchased_time { get; set; }
      
      public PopupItem()
      {
      }
      
      /// <summary>
      /// Each factory overload creates a new PopupItem and passes it to the matching filling method
      /// below.
      /// </summary>
      public static Response.PopupItem Deserialize(Stream stream)
      {
        Response.PopupItem instance = new Response.PopupItem();
        Deserialize(stream, instance);
        return instance;
      }
      
      public static Response.PopupItem DeserializeLengthDelimited(Stream stream)
      {
        Response.PopupItem instance = new Response.PopupItem();
        DeserializeLengthDelimited(stream, instance);
        return instance;
      }
      
      public static Response.PopupItem DeserializeLength(Stream stream, int length)
      {
        Response.PopupItem instance = new Response.PopupItem();
        DeserializeLength(stream, length, instance);
        return instance;
      }
            
      public static Response.PopupItem Deserialize(byte[] buffer)
      {
        Response.PopupItem instance = new Response.PopupItem();
        using (var ms = new MemoryStream(buffer))
          Deserialize(ms, instance);
        return instance;
      }

      public static Response.PopupItem Deserialize(byte[] buffer, Response.PopupItem instance)
      {
        using (var ms = new MemoryStream(buffer))
          Deserialize(ms, instance);
        return instance;
      }
      
      /// <summary>
      /// Reads until end of stream. If the data has no key 34, url stays null on a new instance, or
      /// keeps the value an existing instance already held.
      /// </summary>
      public static Response.PopupItem Deserialize(Stream stream, Response.PopupItem instance)
      {
        while (true)
        {
          int key = stream.ReadByte();
          if(key == -1)
            break;
          switch (key)
          {
            case 8:
              instance.seq = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.shop_index = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.popup_type = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 34:
              // ReadString reads a varint byte count and then that many bytes, decoded as UTF-8.
              instance.url = ProtocolParser.ReadString(stream);
              
              continue;
            case 40:
              instance.first_period = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.second_period = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 56:
              instance.last_purchased_time = (long)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
              
        return instance;
      }
      
      /// <summary>
      /// Bounded reader. The limit is the prefix value plus Position after the prefix. A string
      /// whose declared length reaches past the limit leaves Position beyond it and raises
      /// InvalidOperationException.
      /// </summary>
      public static Response.PopupItem DeserializeLengthDelimited(Stream stream, Response.PopupItem instance)
      {
        long limit = ProtocolParser.ReadUInt32(stream);
        limit += stream.Position;
        while (stream.Position < limit)
        {
          int key = stream.ReadByte();
          if (key == -1)
            throw new EndOfStreamException();
          switch (key)
          {
            case 8:
              instance.seq = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.shop_index = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.popup_type = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 34:
              instance.url = ProtocolParser.ReadString(stream);
              
              continue;
            case 40:
              instance.first_period = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.second_period = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 56:
              instance.last_purchased_time = (long)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
        if(stream.Position != limit)
          throw new System.InvalidOperationException("Read past max limit");
        
        return instance;
      }
      
      public static Response.PopupItem DeserializeLength(Stream stream, int length, Response.PopupItem instance)
      {
        // The limit is computed from the current Position, so the stream must already be
        // positioned at the first key byte.
        long limit = stream.Position + length;
        while (stream.Position < limit)
        {
          int key = stream.ReadByte();
          if (key == -1)
            throw new EndOfStreamException();
          switch (key)
          {
            case 8:
              instance.seq = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 16:
              instance.shop_index = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 24:
              instance.popup_type = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 34:
              instance.url = ProtocolParser.ReadString(stream);
              
              continue;
            case 40:
              instance.first_period = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 48:
              instance.second_period = (int)ProtocolParser.ReadUInt64(stream);
              
              continue;
            case 56:
              instance.last_purchased_time = (long)ProtocolParser.ReadUInt64(stream);
              continue;
          }
          
          Key keyData = ProtocolParser.ReadKey((byte)key, stream);
          switch (keyData.Field)
          {
            case 0:
              throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
            default:
              ProtocolParser.SkipKey(stream, keyData);
              continue;
          }
        }
        
        if(stream.Position != limit)
          throw new System.InvalidOperationException("Read past max limit");
        
        return instance;
      }
      
      /// <summary>
      /// Writes fields 1 to 7 in order. url is written only when it is not null, so a reader sees a
      /// null url the same as an absent one, while an empty url still writes key 34 and a zero
      /// length. The key bytes for fields 2, 3, 4 and 7 come from guild_listFieldID,
      /// dungeon_infoFieldID, commandFieldID and server_raid_pointFieldID.
      /// </summary>
      public static void Serialize(Stream stream, Response.PopupItem instance)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          stream.WriteByte(8);
          // A negative seq becomes a ten-byte varint through the UInt64 cast, and the reader's
          // (int) cast restores the original value.
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.seq);
          stream.WriteByte(guild_listFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.shop_index);
          stream.WriteByte(dungeon_infoFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.popup_type);
          if(instance.url != null)
          {
            stream.WriteByte(commandFieldID);
          ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.url));
          }
          stream.WriteByte(40);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.first_period);
          stream.WriteByte(48);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.second_period);
          stream.WriteByte(server_raid_pointFieldID);
          ProtocolParser.WriteUInt64(stream, (System.UInt64)instance.last_purchased_time);
        }
      }
      
      
      /// <summary>
      /// Serializes into a new MemoryStream and returns the raw message bytes.
      /// </summary>
      public static byte[] SerializeToBytes(Response.PopupItem instance)
      {
        using (var ms = new MemoryStream())
        {
          Serialize(ms, instance);
          return ms.ToArray();
        }
      }
      
      /// <summary>
      /// Writes a varint length and then the bytes, for DeserializeLengthDelimited to read back.
      /// </summary>
      public static void SerializeLengthDelimited(Stream stream, Response.PopupItem instance)
      {
        byte[] buffer = SerializeToBytes(instance);
        ProtocolParser.WriteUInt32(stream, (uint)buffer.Length);
        stream.Write(buffer, 0, buffer.Length);
      }
    }
  }
}
