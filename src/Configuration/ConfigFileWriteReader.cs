/*
 * Loads an XML file into an XmlDocument and saves a document back to a path.
 */
using System.Xml;

namespace Seeker.Configuration
{
    /// <summary>
    /// 配置文件读写
    /// </summary>
    public class ConfigFileWriteReader
    {
        /// <summary>
        /// 读取配置文件
        /// </summary>
        public static XmlDocument ReadConfig(string path)
        {
            XmlDocument doc = new XmlDocument();
            // Load throws on a missing file or malformed XML, and nothing here catches it.
            doc.Load(path);
            return doc;
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        public static void SaveConfig(XmlDocument doc, string path)
        {
            doc.Save(path);
        }
    }
}
