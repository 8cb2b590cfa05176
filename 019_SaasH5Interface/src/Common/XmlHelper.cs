/*
 * Converts objects to and from XML text with XmlSerializer. Serialization writes to a StringWriter
 * with an empty namespace mapping, so no xmlns declarations are emitted. It then relabels the
 * declared utf-16 encoding as GBK. Deserialization reads the given string into an instance of the
 * supplied runtime type.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Common
{
    class XmlHelper
    {
        public static string XmlSerialize<T>(T obj)
        {
            using (StringWriter sw = new StringWriter())
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                //Add an empty namespace and empty value
                ns.Add(string.Empty, string.Empty);

                Type t = obj.GetType();
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(sw, obj, ns);
                sw.Close();
                string str = sw.ToString();

                string result = str.Replace("utf-16", "GBK");
                return result;
            }
        }
        public static object Deserialize(Type type, string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {


                XmlSerializer serializer = new XmlSerializer(type);

                return serializer.Deserialize(sr);
            }
        }
    }
}
