// Stand-in for V_Lib's XML extension methods (outside package): System.Xml.Serialization's XmlSerializer.
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace V_Lib
{
    public static class XmlExtensions
    {
        /// <summary>The object as XML text (XmlSerializer of T).</summary>
        public static string XmlSerialize<T>(this T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new Utf8StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>The XML text parsed into a T; default (null) when it cannot be.</summary>
        public static T XmlDeserialize<T>(this string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return default(T);
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var reader = new StringReader(xml))
                    return (T)serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding { get { return Encoding.UTF8; } }
        }
    }
}
