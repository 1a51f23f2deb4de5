namespace Call911.GameLogic
{
    using System.Globalization;
    using System.Xml;
    using LocalizationEditor;
    using UnityEngine;

    /// <summary>
    /// A kind of report, read from a reportType element of reportTypes7 (ReportsGenerator), or made
    /// in code for a call. type is the service or kind ("police", "medical", "fire", "road",
    /// "search", "earthq"…); poi names the map category the report is placed at ("" for anywhere).
    /// An attribute left out of the element reads as 0.
    /// </summary>
    public class ReportType
    {
        public string id;
        public string type;
        public string name;
        public string description;
        public string dlc = string.Empty;
        public string poi = string.Empty;
        public Sprite iconSprite;
        public int popularity;
        public int opinionEffect;
        public float timeToReact;
        public float maxSpeed;
        public int onRunAlready;
        public float visibility;
        public int searchArea;
        public int searchWork;
        public int firework;

        public ReportType()
        {
        }

        public ReportType(XmlElement element)
        {
            id = element.GetAttribute("id");
            type = element.GetAttribute("type");
            dlc = element.GetAttribute("dlc");
            poi = element.GetAttribute("poi");
            popularity = (int)number(element, "popularity");
            opinionEffect = (int)number(element, "opinionEffect");
            timeToReact = number(element, "timeToReact");
            maxSpeed = number(element, "maxSpeed");
            onRunAlready = (int)number(element, "onRunAlready");
            visibility = number(element, "visibility");
            searchArea = (int)number(element, "searchArea");
            searchWork = (int)number(element, "searchWork");
            firework = (int)number(element, "firework");
            name = LEManager.Get("report.name." + id);
            description = LEManager.Get("report.description." + id);
            iconSprite = Resources.Load<Sprite>("Icons/Reports/" + type);
        }

        private static float number(XmlElement element, string attribute)
        {
            return element.HasAttribute(attribute) ? float.Parse(element.GetAttribute(attribute), CultureInfo.InvariantCulture) : 0f;
        }
    }
}
