/*
 * Looks up display text by element name in Config/Language.xml, loading the file on the first Get
 * and reusing it for later calls on the same instance.
 */
using System.Web;
using System.Xml;

namespace EvreTix.BLL
{
    /// <summary>
    /// 语言包:Config/Language.xml 中键对应的文字
    /// </summary>
    public class B_Lang
    {
        private XmlDocument doc;
        public string Get(string key)
        {
            if (doc == null)
            {
                doc = new XmlDocument();
                doc.Load(HttpContext.Current.Server.MapPath("/Config/Language.xml"));
            }
            // A key with no matching child element gives null here, so InnerText throws.
            return doc.DocumentElement[key].InnerText;
        }
    }
}
