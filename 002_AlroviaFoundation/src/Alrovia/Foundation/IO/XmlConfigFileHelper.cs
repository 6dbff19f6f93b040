using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Alrovia.Foundation.IO
{
    /// <summary>
    /// Reads an XML config file of named values: each &lt;data name="key"&gt;&lt;value&gt;text&lt;/value&gt;&lt;/data&gt;
    /// element (the shape of a .resx file) gives one entry
    /// </summary>
    public static class XmlConfigFileHelper
    {
        /// <summary>
        /// Adds the file's entries to the dictionary; a key already there takes the file's value
        /// </summary>
        public static void LoadFromStream(Stream stream, ref Dictionary<string, string> dict)
        {
            if (dict == null)
            {
                dict = new Dictionary<string, string>();
            }

            XDocument document = XDocument.Load(stream);
            foreach (XElement data in document.Root.Elements("data"))
            {
                XAttribute name = data.Attribute("name");
                XElement value = data.Element("value");
                if (name != null)
                {
                    dict[name.Value] = (value != null) ? value.Value : string.Empty;
                }
            }
        }
    }
}
