namespace ObriDor
{
    /// <summary>
    /// A MessageData that also carries the operation code of the older ObriDor room messages.
    /// </summary>
    public class MessageData : global::MessageData
    {
        private byte operationCode;

        public MessageData()
        {
        }

        public byte GetOperationCode()
        {
            return operationCode;
        }

        public void SetOperationCode(byte code)
        {
            operationCode = code;
        }
    }
}
