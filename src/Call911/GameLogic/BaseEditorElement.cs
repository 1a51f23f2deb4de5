/*
 * Base for XML-serialized editor entries: ID and text as attributes, plus a non-serialized
 * comment.
 */
using System.Xml.Serialization;

namespace Call911.GameLogic
{
    public class BaseEditorElement
    {
        [XmlAttribute]
        public string id;
        [XmlAttribute("texten")]
        public string text;
        internal string comment = null;
    }
}
