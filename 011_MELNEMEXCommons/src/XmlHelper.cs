using System;
using System.IO;
using System.Xml.Serialization;

namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// Saves an object to an XML file and reads it back with XmlSerializer.
    /// </summary>
    public static class XmlHelper
    {
        public static void XmlSerialize(string fileName, object obj, Type type)
        {
            using (StreamWriter writer = new StreamWriter(fileName, false))
            {
                new XmlSerializer(type).Serialize(writer, obj);
            }
        }

        public static object XmlDeserialize(string fileName, Type type)
        {
            using (StreamReader reader = new StreamReader(fileName))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
