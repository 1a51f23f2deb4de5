/*
 * Extends the base editor element with three strings that XmlSerializer writes as attributes.
 */
using System.Xml.Serialization;

namespace Call911.GameLogic
{
    public class ComplexEditorElement : BaseEditorElement
    {
        [XmlAttribute]
        public string elementProperties;

        [XmlAttribute]
        public string actionOnEnd;

        [XmlAttribute]
        public string addToAAR;
    }
}
