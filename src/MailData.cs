/*
 * Caches mailbox entries built from server responses and saves them per user to a binary file
 * under the persistent data path. The constructor converts a response mail, turning its
 * elapsed-seconds field into an absolute receive time and raising the shared lastOrder to the
 * highest mail id seen. WriteMailData serializes the user's sorted mail list as a count, one
 * WriteTo record per mail and then lastOrder. LoadMailData reads the same layout back through
 * ReadFrom and drops mails that are seven or more days old. WriteTo and ReadFrom must keep the
 * same field order, or every later record is misread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;

namespace Creatures
{
    [System.Serializable]
    public class MailData : DataStructBase
    {
        static public readonly int maxKeepingDays = 7;
        /// <summary>
        /// Highest mail id seen by any constructor call in this process; a successful LoadMailData
        /// replaces it with the value stored at the end of the file.
        /// </summary>
        static public long lastOrder;
        public long mailId;
        public int parsingMsgTableNo;
        public string title;
        public string content;
        public System.DateTime date;
        public bool isInfinifyMail;
        /// <summary>
        /// Parallel arrays: index i of itemTypes and itemValues describes the same reward.
        /// </summary>
        int[] itemTypes;
        int[] itemValues;
        /// <summary>
        /// Views show the new mark while this is true, and the flag is saved and restored with each
        /// record.
        /// </summary>
        public bool isNew = true;

        public MailData(creatures.Response.Mail data)
        {
            this.mailId = data.mail_id;
            if (MailData.lastOrder < this.mailId)
            {
                MailData.lastOrder = this.mailId;
            }
            this.title = data.title;
            this.content = data.content;
            this.parsingMsgTableNo = data.type;
            // A date of -1 marks a mail with no time shown; views check this flag to leave the
            // time label empty.
            if (data.date == -1)
            {
                this.isInfinifyMail = true;
            }
            else
            {
                this.isInfinifyMail = false;
            }
            // data.date is seconds elapsed since the mail was sent, so 3600 places date one hour
            // before now.
            this.date = DateTime.Now.AddSeconds(-data.date);
            this.itemTypes = data.item_type.ToArray();
            this.itemValues = data.item_value.ToArray();
        }

        /// <summary>
        /// Used by ReadFrom, which fills every field from the stream.
        /// </summary>
        MailData()
        {
        }

        /// <summary>
        /// order must be between 0 and rewardCount - 1; anything else throws
        /// IndexOutOfRangeException.
        /// </summary>
        public ItemType GetItemType(int order)
        {
            return (ItemType)this.itemTypes[order];
        }

        public int GetItemValue(int order)
        {
            return this.itemValues[order];
        }

        /// <summary>
        /// Counts rewards by the length of itemTypes, so itemValues needs at least as many entries
        /// for GetItemValue to cover every order.
        /// </summary>
        public int rewardCount
        {
            get
            {
                return this.itemTypes.Length;
            }
        }
        /// <summary>
        /// Elapsed time since date; a mail received 2 days and 5 hours ago yields Days 2 and Hours
        /// 5.
        /// </summary>
        public System.TimeSpan GetAddedTime()
        {
            System.TimeSpan timeSpan = System.DateTime.Now.Subtract(this.date);
            return timeSpan;
        }

        /// <summary>
        /// Counts whole days only: 6 days 23 hours gives Days 6 and keeps the mail, while exactly 7
        /// days drops it.
        /// </summary>
        static public bool IsOverKeepingTime(MailData data)
        {
            if (7 <= data.GetAddedTime().Days)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A presence flag goes before the string so that null survives a round trip, since
        /// BinaryWriter.Write(string) cannot encode null.
        /// </summary>
        static void WriteString(BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
            {
                writer.Write(value);
            }
        }

        static string ReadString(BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }

        /// <summary>
        /// A length prefix of -1 marks a null array, distinct from an empty array, which is written
        /// as 0.
        /// </summary>
        static void WriteInts(BinaryWriter writer, int[] values)
        {
            writer.Write(values == null ? -1 : values.Length);
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    writer.Write(values[i]);
                }
            }
        }

        static int[] ReadInts(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count < 0)
            {
                return null;
            }
            int[] values = new int[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = reader.ReadInt32();
            }
            return values;
        }

        /// <summary>
        /// The field order here is the file layout, and ReadFrom reads in exactly this order; date
        /// is stored through ToBinary, which keeps its DateTimeKind.
        /// </summary>
        void WriteTo(BinaryWriter writer)
        {
            writer.Write(this.mailId);
            writer.Write(this.parsingMsgTableNo);
            WriteString(writer, this.title);
            WriteString(writer, this.content);
            writer.Write(this.date.ToBinary());
            writer.Write(this.isInfinifyMail);
            WriteInts(writer, this.itemTypes);
            WriteInts(writer, this.itemValues);
            writer.Write(this.isNew);
        }

        static MailData ReadFrom(BinaryReader reader)
        {
            MailData data = new MailData();
            data.mailId = reader.ReadInt64();
            data.parsingMsgTableNo = reader.ReadInt32();
            data.title = ReadString(reader);
            data.content = ReadString(reader);
            data.date = DateTime.FromBinary(reader.ReadInt64());
            data.isInfinifyMail = reader.ReadBoolean();
            data.itemTypes = ReadInts(reader);
            data.itemValues = ReadInts(reader);
            data.isNew = reader.ReadBoolean();
            return data;
        }

        static public bool LoadMailData()
        {
            // Each user id has its own file, so switching users reads a different mailbox.
            string file_name = Application.persistentDataPath + "/mail_" + GSingleton<StorageUser>.instance.userId + ".dfd";
            FileStream file_stream = new FileStream(file_name, FileMode.OpenOrCreate, FileAccess.Read);

            if (file_stream == null)
            {
                Debug.Log("LoadMailData() - FileStream is null");
                return (false);
            }

            // An empty file, including one just created by OpenOrCreate, returns false and leaves
            // the in-memory list untouched.
            if (0 >= file_stream.Length)
            {
                file_stream.Close();
                return (false);
            }

            GSingleton<StorageUser>.instance.mailList.Clear();
            SortedDictionary<long, MailData> mailList = GSingleton<StorageUser>.instance.mailList;
            mailList.Clear();

            BinaryReader reader = new BinaryReader(file_stream);

            // Layout: an Int32 count, then that many records, then the Int64 lastOrder.
            int mail_count = reader.ReadInt32();

            for (int i = 0; i < mail_count; i++)
            {
                MailData pMailData = MailData.ReadFrom(reader);
                // Expired mails are still read in full to keep the stream aligned, then skipped,
                // so the next WriteMailData leaves them out of the file.
                if (MailData.IsOverKeepingTime(pMailData))
                {
                    continue;
                }
                // SortedDictionary.Add throws on a repeated mailId, which aborts the load.
                mailList.Add(pMailData.mailId, pMailData);
            }

            long lastOrder = reader.ReadInt64();

            reader.Close();
            file_stream.Close();

            // This is assigned only after the whole file is read, so a read that throws leaves the
            // previous lastOrder in place.
            MailData.lastOrder = lastOrder;

            return (true);
        }

        /// <summary>
        /// Clears only the in-memory list; the file on disk is deleted by the next WriteMailData
        /// call, which then sees zero mails.
        /// </summary>
        static public void RemoveFile()
        {
            if (null != GSingleton<StorageUser>.instance.mailList)
            {
                GSingleton<StorageUser>.instance.mailList.Clear();
            }
        }

        static public bool WriteMailData()
        {
            string file_name = Application.persistentDataPath + "/mail_" + GSingleton<StorageUser>.instance.userId + ".dfd";
            // No mails means no file: any existing one is deleted and false is returned.
            if (0 >= GSingleton<StorageUser>.instance.mailList.Count)
            {
                if (File.Exists(file_name))
                {
                    File.Delete(file_name);
                }
                return (false);
            }

            // FileMode.Create truncates an existing file, so no stale bytes remain past the new
            // end.
            FileStream file_stream = new FileStream(file_name, FileMode.Create, FileAccess.Write);

            if (file_stream == null)
            {
                Debug.Log("WriteMailData() - FileStream is null");
                file_stream.Close();
                return (false);
            }

            SortedDictionary<long, MailData> mailList = GSingleton<StorageUser>.instance.mailList;

            BinaryWriter writer = new BinaryWriter(file_stream);

            writer.Write(mailList.Count);

            // Values come out in ascending mailId order because the list is a SortedDictionary.
            foreach (MailData pMailData in mailList.Values)
            {
                MailData o = pMailData;
                o.WriteTo(writer);
            }
            writer.Write(MailData.lastOrder);

            writer.Close();
            file_stream.Close();

            return (true);
        }
    }
}
