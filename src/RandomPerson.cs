/*
 * Record of one person's name, surname, sex, photo and type, stored as XML attributes in the
 * people database; XmlSerializer creates it through the parameterless constructor.
 */
using System.Xml.Serialization;
using UnityEngine;
using Call911.Managers;

public class RandomPerson
{
    /// <summary>
    /// Defaults to false and is not set by the constructor.
    /// </summary>
    [XmlAttribute]
    public bool generated = false;
    [XmlAttribute]
    public string name = string.Empty;
    [XmlAttribute]
    public string surename = string.Empty;
    [XmlAttribute]
    public string sex = string.Empty;
    [XmlAttribute]
    public string photoName = string.Empty;
    [XmlAttribute]
    public string type = string.Empty;

    public RandomPerson() { }

    public RandomPerson(string name, string surename, string sex, string photoName)
    {
        this.name = name;
        this.surename = surename;
        this.sex = sex;
        this.photoName = photoName;
    }
}
