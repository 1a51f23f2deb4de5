namespace Call911.GameLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using Call911.Managers;
    using Call911.Police;
    using Call911.Report;
    using LocalizationEditor;
    using UnityEngine;
    using Random = UnityEngine.Random;

    /// <summary>
    /// One incident of the duty: where it is, its scene, its call and window, the time left to
    /// react and the opinion it is worth. finalOpinion is added to reputation when the report
    /// leaves play; finalOpinionEver is the most it could have been worth.
    /// </summary>
    public class ReportInstance
    {
        public enum ResolveType
        {
            NOREACTION,
            TIMEOUT,
            RESOLVED,
            NONEYET,
            NOT_CHOOSEN
        }

        public ReportType ofType;
        [XmlIgnore]
        public EventScene eventScene;
        [XmlIgnore]
        public Conversation conversation;
        [XmlIgnore]
        public ReportWindow reportWindow;
        [XmlIgnore]
        public Sprite currentIcon;
        [XmlIgnore]
        public Dictionary<string, AARElement> AARspecials = new Dictionary<string, AARElement>();

        /// <summary>
        /// The after-action report: what happened to the report, in order.
        /// </summary>
        public List<string> reportEntries = new List<string>();

        public ResolveType wayResolved = ResolveType.NONEYET;
        public double lat;
        public double lon;
        public string address;
        public float timeLeftToReact;
        public float finalOpinion;
        public float finalOpinionEver;
        public float onIgnoreOpinion;
        public bool onIgnoreOpinionSet;
        public bool ignorable = true;
        public bool inCentre;
        public bool randLocation = true;

        public ReportInstance()
        {
        }

        public ReportInstance(ReportType type)
        {
            ofType = type;
            timeLeftToReact = type.timeToReact;
            finalOpinion = type.opinionEffect;
            finalOpinionEver = Math.Abs(type.opinionEffect);
            onIgnoreOpinion = -finalOpinionEver;
        }

        public bool isRollingConversation()
        {
            return conversation != null && conversation.rolling;
        }

        /// <summary>
        /// Counts the time to react down; at zero the report fails. A report already decided is no
        /// longer timed.
        /// </summary>
        public void iterate(float virtualTime)
        {
            if (wayResolved != ResolveType.NONEYET)
            {
                return;
            }
            timeLeftToReact -= virtualTime;
            if (timeLeftToReact <= 0)
            {
                wayResolved = ResolveType.TIMEOUT;
                finalOpinion = getIgnoreOpinion();
                addReportEntry(LEManager.Get("afterActionReport.timeout"));
                eventScene.reportBase.failReport();
            }
        }

        /// <summary>
        /// Opens the report's window, making it on first use; a call starts talking the first time.
        /// </summary>
        public void showReportWindow()
        {
            if (reportWindow == null)
            {
                reportWindow = ReportWindow.makeMainFrame(this);
                ReportWindow.makeOnSiteDetailsPanel(reportWindow);
            }
            reportWindow.Show();
            if (conversation != null && reportWindow.talkDetailsPanel.conversation == null)
            {
                reportWindow.talkDetailsPanel.setConversationFor(conversation);
                reportWindow.talkDetailsPanel.startConversation();
            }
            reportWindow.setTabs();
        }

        public void hideReportWindow()
        {
            reportWindow.Hide();
        }

        public void addReportEntry(string entry)
        {
            reportEntries.Add(entry);
        }

        /// <summary>
        /// Adds the call's own AAR text of that id; an empty id adds nothing.
        /// </summary>
        public void addReportEntryByID(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                addReportEntry(AARspecials[id].text);
            }
        }

        public void setBiggerFinalOpinionEVER()
        {
            finalOpinionEver = Math.Max(finalOpinionEver, Math.Abs(finalOpinion));
        }

        public void setValueFinalOpinionEver(float value)
        {
            finalOpinionEver = value;
        }

        public float getFinalOpinionEVER()
        {
            return finalOpinionEver;
        }

        /// <summary>
        /// What ignoring the report costs: the value the call or scene set, else the most the
        /// report was worth, negated.
        /// </summary>
        public float getIgnoreOpinion()
        {
            return onIgnoreOpinionSet ? onIgnoreOpinion : -finalOpinionEver;
        }

        /// <summary>
        /// The call was dropped or never answered: the report fails at the ignore opinion. A
        /// report that cannot be ignored stays.
        /// </summary>
        public void ReactionIgnore()
        {
            if (!ignorable)
            {
                return;
            }
            finalOpinion = getIgnoreOpinion();
            addReportEntry(LEManager.Get("afterActionReport.ignored"));
            if (eventScene.reportBase != null)
            {
                eventScene.reportBase.failReport();
            }
            else
            {
                GameManager.instance.FailReport(this);
            }
        }

        public void removeFromQueue()
        {
            GameManager.instance.removeFromQueue(this);
        }

        /// <summary>
        /// Units still on their way are told on the radio and go back to patrol.
        /// </summary>
        public void detachAllAsigned(string radioMessage)
        {
            if (eventScene.reportBase == null)
            {
                return;
            }
            foreach (PoliceBase unit in new List<PoliceBase>(eventScene.reportBase.assignedTeams))
            {
                unit.tellOnRadio(radioMessage, 3, true);
                unit.behaviour.GetReadyForNextCall();
            }
        }

        /// <summary>
        /// The scene of a report without a call, from its type: firework fires (a fire type
        /// without fires is a technical job for the firemen), a road obstacle, an injured person
        /// (also the missing person of a search), or a suspect. A report made from another one (a
        /// type without id, as createReportBasedOn and search markers have) starts empty: its
        /// elements are moved in.
        /// </summary>
        public void makeScene(ReportBase reportBase)
        {
            eventScene = new EventScene { reportInstance = this, reportBase = reportBase };
            if (ofType.id == null)
            {
                return;
            }
            switch (ofType.type)
            {
                case "fire":
                    for (int i = 0; i < ofType.firework; i++)
                    {
                        eventScene.addElement("fire" + i, new FireJob(eventScene));
                    }
                    if (ofType.firework == 0)
                    {
                        eventScene.addElement("tech0", new FireJob(eventScene, true));
                    }
                    break;
                case "road":
                case "earthq":
                    eventScene.addElement("tech0", new FireJob(eventScene, true));
                    break;
                case "medical":
                case "search":
                    addPerson("injured0", new Injuried(eventScene));
                    break;
                default:
                    addPerson("criminal0", new EventCriminal(eventScene));
                    break;
            }
        }

        private void addPerson(string id, EventPerson person)
        {
            person.appearance.randomizeRest();
            eventScene.addElement(id, person);
        }

        /// <summary>
        /// The icon of what the scene needs: search, or police, medics and firemen (pol, med, fire
        /// and their combinations); the type's own icon when it needs none of them.
        /// </summary>
        public Sprite getIcon()
        {
            if (eventScene.getElement("SEARCH") != null)
            {
                return Resources.Load<Sprite>("Icons/Reports/search");
            }
            string services = (eventScene.countType<EventCriminal>() > 0 ? "pol" : string.Empty)
                + (eventScene.countType<Injuried>() + eventScene.countType<EventDead>() > 0 ? "med" : string.Empty)
                + (eventScene.countType<FireJob>() > 0 ? "fire" : string.Empty);
            return services == string.Empty ? ofType.iconSprite : Resources.Load<Sprite>("Icons/Reports/" + services);
        }

        /// <summary>
        /// Puts the current icon on the map. An event report without a call keeps the icon its
        /// event gave it.
        /// </summary>
        public Sprite refreshIcon()
        {
            Sprite icon = currentIcon != null && conversation == null ? currentIcon : getIcon();
            if (eventScene.reportBase != null)
            {
                eventScene.reportBase.GetComponent<ReportVisual>().icon.sprite = icon;
            }
            return icon;
        }

        public ReportBase createReportBase(Vector3 position, bool queue)
        {
            Vector2 latLon = GameManager.instance.VectToLatLon(position.x, position.y);
            lon = latLon.x;
            lat = latLon.y;
            ReportBase report = GameManager.instance.createReportBase(this);
            if (queue)
            {
                GameManager.instance.queuedReportsList.Add(this);
                GameManager.instance.setReportsButton();
            }
            return report;
        }

        /// <summary>
        /// A random place on a road, or at a point of interest of the type's kind, tried a few
        /// times to keep minDistance from the reports already on the map.
        /// </summary>
        public void randSafeLocation(float minDistance = 20f, int tries = 5)
        {
            GameManager gm = GameManager.instance;
            CityData city = gm.cityData;
            for (int i = 0; i < tries; i++)
            {
                if (!string.IsNullOrEmpty(ofType.poi) && city.POIs.ContainsKey(ofType.poi) && city.POIs[ofType.poi].Count > 0)
                {
                    MapPoint point = city.POIs[ofType.poi][Random.Range(0, city.POIs[ofType.poi].Count)];
                    lat = point.lat;
                    lon = point.lon;
                }
                else
                {
                    WayNode node = city.wayNodes[Random.Range(0, city.wayNodes.Length)];
                    lat = node.lat;
                    lon = node.lon;
                }
                Vector3 at = gm.latLonToVect(lat, lon);
                if (!gm.reportList.Exists(r => Vector3.Distance(r.transform.position, at) < minDistance))
                {
                    break;
                }
            }
            locate(lat, lon, 0);
        }

        /// <summary>
        /// The city centre, or the point of interest of that kind nearest to it.
        /// </summary>
        public void getLatLonCentre(string poi)
        {
            CityData city = GameManager.instance.cityData;
            double centreLat = (city.ymin + city.ymax) / 2;
            double centreLon = (city.xmin + city.xmax) / 2;
            if (!string.IsNullOrEmpty(poi) && city.POIs.ContainsKey(poi) && city.POIs[poi].Count > 0)
            {
                MapPoint nearest = city.POIs[poi].OrderBy(p => Math.Abs(p.lat - centreLat) + Math.Abs(p.lon - centreLon)).First();
                centreLat = nearest.lat;
                centreLon = nearest.lon;
            }
            locate(centreLat, centreLon, 0);
        }

        /// <summary>
        /// Places the report in the city centre (at a point of interest of that kind, if given) on
        /// the map, queued, with the camera on it.
        /// </summary>
        public void setInCityCentre(string poi = null)
        {
            getLatLonCentre(poi);
            ReportBase report = createReportBase(ReportBase.getNearestPath(GameManager.instance.latLonToVect(lat, lon)), true);
            CameraWork.instance.follow(report.transform);
        }

        public void randomizeLocationNearSimple(ReportInstance near, ReportBase nearBase, float range)
        {
            locate(near.lat, near.lon, range);
        }

        /// <summary>
        /// The caller stands by that report, up to range away; the call is then not placed at
        /// random.
        /// </summary>
        public void setCallNextToReport(ReportBase report, float range = 0f)
        {
            Vector2 latLon = GameManager.instance.VectToLatLon(report.transform.position.x, report.transform.position.y);
            locate(latLon.y, latLon.x, range);
            randLocation = false;
            inCentre = false;
        }

        private void locate(double atLat, double atLon, float range)
        {
            lat = atLat + Random.Range(-range, range);
            lon = atLon + Random.Range(-range, range);
            address = setAdress(Random.Range(100, 300).ToString(), GameManager.instance.cityData.getWayNameFor(lat, lon));
        }

        public string setAdress(string houseNumber, string street)
        {
            return houseNumber + " " + street;
        }
    }
}
