/*
 * Makes a StringDictionary usable with XmlSerializer by writing each entry as a Pair element with
 * Name and Value attributes, and reading the same shape back.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Server
{
    public class SerializableStringDictionary : StringDictionary, IXmlSerializable
    {
        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            string name = reader.LocalName;
            bool empty = reader.IsEmptyElement;
            // The loop stops at the end tag that matches the wrapper element's name. An empty
            // wrapper skips the loop entirely.
            while (!empty && reader.Read() && !(reader.NodeType == XmlNodeType.EndElement &&
                reader.LocalName == name))
            {
                // Every node visited inside the wrapper must carry a Name attribute, or reading
                // fails. A missing Value stores null.
                string key = reader["Name"];
                if (key == null)
                    throw new FormatException();

                string val = reader["Value"];
                this[key] = val;
            }
            // Moves past the closing tag, or past the empty element, so the caller's reader
            // continues after this dictionary.
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (DictionaryEntry pair in this)
            {
                writer.WriteStartElement("Pair");
                // Keys are written the way StringDictionary holds them, which is lowercased.
                writer.WriteAttributeString("Name", (string)pair.Key);
                writer.WriteAttributeString("Value", (string)pair.Value);
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
