/*
 * Converts an object to XML text and back with XmlSerializer, using the type T given.
 */
using System.IO;
using System.Xml.Serialization;

namespace Torrozo.Core.Util
{
    public static class CustomXmlSerializer
    {
        public static string Serialize<T>(T obj)
        {
            using (var writer = new StringWriter())
            {
                // Writing to a StringWriter makes the XML declaration say utf-16.
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
