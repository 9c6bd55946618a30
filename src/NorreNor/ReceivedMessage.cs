namespace NorreNor
{
    /// <summary>
    /// One message taken off the wire: the header's rmi id and sender, and the body that follows
    /// the header.
    /// </summary>
    public class ReceivedMessage
    {
        public int rmi_id;
        public int sender;
        public byte[] buffer;

        public ReceivedMessage(int rmi_id, int sender, byte[] buffer)
        {
            this.rmi_id = rmi_id;
            this.sender = sender;
            this.buffer = buffer;
        }
    }
}
