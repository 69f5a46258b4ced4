/*
 * Exception for serializer errors with the standard constructor set. The protected
 * SerializationInfo constructor lets an instance be rebuilt after it is serialized.
 */
namespace PriviZo.LCComm.Utils.Runtime.Serialization
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class SerializerException : Exception
    {
        public SerializerException()
        {
        }

        public SerializerException(string message) : base(message)
        {
        }

        public SerializerException(string message, Exception inner) : base(message, inner)
        {
        }

        protected SerializerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
