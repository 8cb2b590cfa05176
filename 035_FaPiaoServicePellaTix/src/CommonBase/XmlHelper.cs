/*
 * Serializes objects to XML text in a chosen encoding, GBK by default, with namespace declarations
 * removed, and deserializes XML text back into objects of a given type. Serialize forwards to
 * SerializeObject.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FaPiaoService.PellaTix.CommonBase
{
    /// <summary>
    /// XML序列化，反序列化操作
    /// </summary>
    class XmlHelper
    {

        public static string SerializeObject(object obj, string encode = "GBK")
        {
            // A null object returns null and writes no XML.
            if (obj == null)
                return null;
            XmlWriterSettings xws = new XmlWriterSettings { Encoding = Encoding.GetEncoding(encode), Indent = true };  //设置字符串属性  
            string str;
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xtw = XmlWriter.Create(ms, xws))
                {
                    XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
                    //去除标签内的命名空间
                    xsn.Add(string.Empty, string.Empty);
                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(xtw, obj, xsn);
                    // The bytes are decoded with the same encoding they were written in, so the
                    // returned string keeps the XML declaration naming that encoding.
                    str = Encoding.GetEncoding(encode).GetString(ms.ToArray());
                }
            }
            // The GBK encoding reports its web name as gb2312, so the declaration written by
            // XmlWriter says gb2312 and is rewritten to GBK.
            if (encode == "GBK")
            {
                str = str.Replace("encoding=\"gb2312\"", "encoding=\"GBK\"");
            }
            return str;
        }

        public static string Serialize<T>(T obj, string encode = "GBK") where T : class
        {
            return SerializeObject(obj, encode);
        }


        public static T Deserialize<T>(string xmlStr) where T : class
        {
            // Null or empty input returns null instead of throwing.
            if (string.IsNullOrEmpty(xmlStr)) { return null; }
            try
            {
                using (StringReader sr = new StringReader(xmlStr))
                {
                    XmlSerializer xmldes = new XmlSerializer(typeof(T));
                    return xmldes.Deserialize(sr) as T;
                }
            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception that carries only the original message.
                throw new Exception(e.Message);
            }
        }
    }
}
