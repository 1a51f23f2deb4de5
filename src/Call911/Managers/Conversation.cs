namespace Call911.Managers
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;
    using global::Assets.Scripts.Utils;
    using Call911.GameLogic;
    using LocalizationEditor;

    /// <summary>
    /// One call: its dialog lines by id ("1" opens it, "end" closes it, "reminder" and "reminder2"
    /// nudge the operator), the report it opens, and the time the phone location takes when the
    /// caller does not give the address.
    /// </summary>
    public class Conversation
    {
        /// <summary>
        /// Game seconds until an answered call is located without the address.
        /// </summary>
        public const int TIME_TO_LOCALIZE = 30;

        public string id;
        public ReportInstance reportInstance;
        public Dictionary<string, ConversationElement> lce;
        public ConversationElement start;
        public bool rolling;
        public bool opinionSettedUp;
        public int timeLeftToLocalize = TIME_TO_LOCALIZE;
        public string loadedFromPath;
        public string wholeText;

        private float localizing;

        public Conversation(string id, int size)
        {
            this.id = id;
            lce = new Dictionary<string, ConversationElement>(size);
        }

        /// <summary>
        /// Reads the dialog: each &lt;operator&gt; or &lt;caller&gt; line has an id and may name
        /// the lines that can follow it in answer1, answer2…, the chance it is picked as a reply,
        /// its end actions, AAR entry and background sound. The "end" line always hangs up.
        /// </summary>
        public void loadFrom(XmlElement conversationXML)
        {
            foreach (XmlElement line in conversationXML.SelectSingleNode("dialog").ChildNodes)
            {
                ConversationElement element = getElementByID(line.GetAttribute("id"));
                element.isOperator = line.Name == "operator";
                element.text = getTextForElem(line, id.ToLower());
                element.actionOnEnd = line.GetAttribute("actionOnEnd");
                element.addToAAR = line.GetAttribute("addToAAR");
                element.bgsound = line.GetAttribute("bgsound");
                element.voice = ResourcesLoader.getAudioClip("c" + id + "_" + element.id, loadedFromPath);
                if (line.HasAttribute("chance"))
                {
                    element.chanceToPlay = float.Parse(line.GetAttribute("chance"), CultureInfo.InvariantCulture);
                }
                foreach (XmlAttribute attribute in line.Attributes)
                {
                    if (attribute.Name.StartsWith("answer"))
                    {
                        element.addAnswerByAttribute(attribute.Value);
                    }
                }
            }
            start = lce["1"];
            ConversationElement end = getElementByID("end");
            if (!end.actionOnEnd.ToLower().Contains("actionhangup"))
            {
                end.actionOnEnd += ";actionHangup";
            }
        }

        /// <summary>
        /// The line of that id; a line named before it is read (as an answer) is made then.
        /// </summary>
        public ConversationElement getElementByID(string elementId)
        {
            ConversationElement element;
            if (!lce.TryGetValue(elementId, out element))
            {
                element = new ConversationElement(this, elementId);
                element.actionOnEnd = string.Empty;
                lce[elementId] = element;
            }
            return element;
        }

        /// <summary>
        /// The text of a call's element in the language in use, from the call's language file:
        /// "call.&lt;id&gt;.title" for the call, "call.&lt;id&gt;.&lt;part&gt;.&lt;element id&gt;"
        /// for a line of its dialog, scene or aar part. Without the key, the element's "texten"
        /// attribute.
        /// </summary>
        public static string getTextForElem(XmlElement element, string conversationId)
        {
            string key = element.Name == "conversation"
                ? "call." + conversationId + ".title"
                : "call." + conversationId + "." + element.ParentNode.Name + "." + element.GetAttribute("id");
            string text = LEManager.Get(key);
            return text.StartsWith(LEMConstants.ErrorKeyNotFound) ? element.GetAttribute("texten") : text;
        }

        /// <summary>
        /// Runs the phone location one game second at a time; when it is done the call is placed
        /// as if the caller had given the address.
        /// </summary>
        public void iterate()
        {
            if (timeLeftToLocalize <= 0)
            {
                return;
            }
            localizing += GameManager.instance.getGameTimeDelta();
            if (localizing >= 1)
            {
                localizing--;
                timeLeftToLocalize--;
            }
            if (timeLeftToLocalize <= 0 && reportInstance.reportWindow != null)
            {
                reportInstance.reportWindow.talkDetailsPanel.actionSetLocation();
            }
        }

        public float getLocalizingProgres()
        {
            return 1f - (float)timeLeftToLocalize / TIME_TO_LOCALIZE;
        }
    }
}
