/*
 * Converts objects to and from XML text with XmlSerializer. Serialization writes indented XML in
 * the requested encoding (GBK by default) into a memory stream, leaves out the default namespace
 * declarations, and decodes the bytes back into a string. Deserialization reads with DTD
 * processing prohibited and no resolver. It returns null for empty input and rethrows any failure
 * as a plain Exception.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FaPiaoService.PellaTix.CommonBase
{
    class XmlHelper
    {

        /// <summary>
        /// XML序列化方法
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static string SerializeObject(object obj,string encode = "GBK")
        {
            if (obj == null) return null;
            XmlWriterSettings set = new XmlWriterSettings();
            set.Encoding = Encoding.GetEncoding(encode);
            set.Indent = true;
            string serializerStr;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (StreamWriter streamWriter = new StreamWriter(memoryStream, set.Encoding))
                using (XmlWriter xmlWriter = XmlWriter.Create(streamWriter, set))
                {
                    XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                    // An empty prefix mapped to an empty namespace stops XmlSerializer from adding
                    // its xmlns:xsi and xmlns:xsd attributes to the root element.
                    namespaces.Add(string.Empty, string.Empty);

                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(xmlWriter, obj, namespaces);
                    // The bytes are decoded with the same encoding the writer used, so the text
                    // matches the encoding named in its XML declaration.
                    serializerStr = Encoding.GetEncoding(encode).GetString(memoryStream.ToArray());
                }
            }

            // For "GBK", Encoding reports its web name as gb2312, and the writer puts that name
            // into the declaration. Only the exact string "GBK" triggers the rename, so "gbk" in
            // lower case keeps gb2312.
            if(encode == "GBK")
            {
                serializerStr = serializerStr.Replace("encoding=\"gb2312\"", "encoding=\"GBK\"");//python库中不识别gb2312 要替换为兼容的GBK
            }

            return serializerStr;
        }


        /// <summary>
        /// XML序列化方法-泛型版
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static string Serialize<T>(T obj, string encode = "GBK") where T : class
        {
           // Forwards to SerializeObject, so a null obj also gives null here.
           return XmlHelper.SerializeObject(obj, encode);
        }


        public static T Deserialize<T>(string xmlStr) where T : class
        {
            // 这个判断不仅用于字面上的null，还用于变量=null的情况！虽然貌似不会出现变量无值的情况，因为上面也可能先报错，这个针对外部变量判断
            if (string.IsNullOrEmpty(xmlStr))
            {
                // For a reference-type T this is null, so callers get null for both null and ""
                // input.
                return default;
            }

            try
            {
                using (StringReader sr = new StringReader(xmlStr))
                {
                    XmlSerializer xmldes = new XmlSerializer(typeof(T));
                    // A document that contains a DOCTYPE fails with an XmlException here instead
                    // of being processed.
                    XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader xmlReader = XmlReader.Create(sr, readerSettings))
                    {
                        return xmldes.Deserialize(xmlReader) as T;
                    }
                }
            }
            catch (Exception e)
            {
                // Callers receive only a plain Exception carrying the message text. The original
                // exception type and its inner exception are not attached.
                throw new Exception(e.Message);
            }
        }
    }
}
