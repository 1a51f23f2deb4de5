/*
 * Report element serialized to XML as reportElement, carrying only the ID and text inherited from
 * BaseEditorElement.
 */
using System.Xml.Serialization;
using Call911.GameLogic;

[XmlType(TypeName = "reportElement")]
public class AARElement : BaseEditorElement
{
    public AARElement() {} // Parameterless constructor for serialization

    public AARElement(string id, string text)
    {
        this.id = id;
        this.text = text;
    }
}
