using System;
using System.IO;
using System.Xml.Serialization;

namespace Alrovia.Foundation.IO
{
    /// <summary>
    /// Writes an object to a stream as XML and reads it back
    /// </summary>
    public static class XmlSerializerHelper
    {
        public static Stream Serialize<T>(T data)
        {
            MemoryStream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(stream, data);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Reads the object back; the default value when the stream does not hold one
        /// </summary>
        public static T Deserialize<T>(Stream stream)
        {
            try
            {
                stream.Position = 0;
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
                return default(T);
            }
        }
    }
}
