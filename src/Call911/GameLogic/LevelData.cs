namespace Call911.GameLogic
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using Call911.Managers;
    using UnityEngine;

    /// <summary>
    /// The state of one city: squads, staff, equipment and buildings, cash and income, the shop,
    /// the call and report timings, scripted calls and events, and statistics. It is saved as XML
    /// per city and mode (SaveXML) and read back whole (LoadXML), with the links the XML leaves out
    /// restored from the game content.
    /// </summary>
    public class LevelData
    {
        /// <summary>
        /// Whether the open city is played in a career mode (careerMode, the campaign until the
        /// menu chooses another) or as a free game.
        /// </summary>
        public static bool isCareer;
        public static CareerModes careerMode = CareerModes.CAMPAIGN;

        public string cityId;
        public float difficulty;
        public int cash;
        public int baseIncome;
        public int succeedDutyInRow;
        public bool answerCalls = true;
        public int endCityAfterDuties;
        public int callTimesMin;
        public int callTimesMax;
        public int reportTimesMin;
        public int reportTimesMax;
        public bool reportsNullPopulatities;
        public List<ReportPopularity> reportPopularities = new List<ReportPopularity>();
        public List<PoliceSquad> squads = new List<PoliceSquad>();
        public List<TeamMember> unassignedPoliceman = new List<TeamMember>();
        public List<TeamMember> recruitablePoliceman = new List<TeamMember>();
        public List<EquipmentInstance> unassignedEquipent = new List<EquipmentInstance>();
        public List<InfrastructureInst> infrastructure = new List<InfrastructureInst>();
        public List<string> buyableVehicle = new List<string>();
        public List<string> buyableEquipent = new List<string>();
        public List<string> generatedFaces = new List<string>();
        public List<EventLog> eventsLog = new List<EventLog>();
        public ScenarioConversations scenarioConversations = new ScenarioConversations();
        public ScenarioEndConditions endConditions;
        public Scenario scenario;
        public Statistics statistics = new Statistics();
        public Statistics globalStatistics = new Statistics();

        /// <summary>
        /// The logged event whose duties are still running (set by loadScenarioEvent); endDutyCtn
        /// counts its duties.
        /// </summary>
        public string scenarioEventid;

        /// <summary>
        /// The event running in this duty, if any.
        /// </summary>
        [XmlIgnore]
        public ScenarioEvent scenarioEvent;

        /// <summary>
        /// A new level belongs to the chosen city and takes the chosen difficulty.
        /// </summary>
        public LevelData()
        {
            cityId = Preferences.cityID;
            difficulty = Preferences.difficulty;
        }

        /// <summary>
        /// Where the level of a city is saved in the current mode: FreeGames/ outside career;
        /// Stories/ in the campaign, Career/ in the daily routine, and the single-city run's last
        /// duty under OneCity/.
        /// </summary>
        public static string savePath(string cityId)
        {
            if (!isCareer)
            {
                return Application.persistentDataPath + "/FreeGames/" + cityId + ".xml";
            }
            switch (careerMode)
            {
                case CareerModes.SINGLECITY:
                    return PlayerProfileManager.oneCityLastSave(cityId);
                case CareerModes.CAMPAIGN:
                    return Application.persistentDataPath + "/Stories/" + cityId + ".xml";
                default:
                    return Application.persistentDataPath + "/Career/" + cityId + ".xml";
            }
        }

        public void SaveXML()
        {
            Save(savePath(cityId));
        }

        public void Save(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                new XmlSerializer(typeof(LevelData)).Serialize(stream, this);
            }
            Debug.Log("Level saved to " + path);
        }

        /// <summary>
        /// The saved level of the chosen city in the current mode, or null when there is none.
        /// </summary>
        public static LevelData LoadXML()
        {
            string path = savePath(Preferences.cityID);
            return File.Exists(path) ? Load(path) : null;
        }

        /// <summary>
        /// Reads a saved level and restores what the XML leaves out: vehicle, equipment and
        /// building types from their ids, the squad of each vehicle and crew member, each fighter's
        /// owner and the holder of each piece of equipment.
        /// </summary>
        public static LevelData Load(string path)
        {
            LevelData ld;
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                ld = (LevelData)new XmlSerializer(typeof(LevelData)).Deserialize(stream);
            }
            foreach (PoliceSquad squad in ld.squads)
            {
                foreach (PoliceVehicleInstance vehicle in squad.vehicles)
                {
                    vehicle.ofType = GameContent.instance.getVehicleTypeById(vehicle.ofTypeId);
                    vehicle.assignedTo = squad;
                }
                foreach (TeamMember member in squad.members)
                {
                    member.assignedTo = squad;
                }
            }
            foreach (TeamMember member in ld.squads.SelectMany(x => x.members).Concat(ld.unassignedPoliceman).Concat(ld.recruitablePoliceman))
            {
                member.fighter.fighter = member;
                foreach (EquipmentInstance equipment in new[] { member.equipment1, member.equipment2 })
                {
                    if (equipment != null)
                    {
                        equipment.ofType = GameContent.instance.getEquipmentTypeById(equipment.ofTypeId);
                        equipment.assignedToPoliceman = member;
                    }
                }
            }
            foreach (EquipmentInstance equipment in ld.unassignedEquipent)
            {
                equipment.ofType = GameContent.instance.getEquipmentTypeById(equipment.ofTypeId);
            }
            foreach (InfrastructureInst building in ld.infrastructure)
            {
                building.ofType = GameContent.instance.getInfastructureTypeById(building.ofTypeId);
            }
            Debug.Log("Level loaded from " + path);
            return ld;
        }

        /// <summary>
        /// A new squad of the level, numbered after the existing ones, still without vehicle or
        /// crew.
        /// </summary>
        public PoliceSquad createPoliceSquad()
        {
            PoliceSquad squad = new PoliceSquad(this);
            squads.Add(squad);
            return squad;
        }

        /// <summary>
        /// A crewed squad with a new vehicle of the type that does not belong to the level (support
        /// and reinforcements).
        /// </summary>
        public PoliceSquad generateUnassignedRandomSquad(string vehicleType)
        {
            PoliceSquad squad = LevelDataGenerator.generateRandomSquad(this, vehicleType);
            squads.Remove(squad);
            return squad;
        }

        /// <summary>
        /// Adds a new vehicle of the type to the fleet, in a squad of its own without crew.
        /// </summary>
        public void buyVehicle(PoliceVehicleType type)
        {
            createPoliceSquad().assignVehicle(new PoliceVehicleInstance(type));
        }

        /// <summary>
        /// Sets the level's weight for a report type, adding it to the table if it is not there.
        /// </summary>
        public void setReportPopularity(string id, int pop)
        {
            ReportPopularity entry = reportPopularities.Find(x => x.id == id);
            if (entry == null)
            {
                entry = new ReportPopularity { id = id };
                reportPopularities.Add(entry);
            }
            entry.pop = pop;
        }

        /// <summary>
        /// The pay of every hired member, in squads or waiting; recruits are not paid.
        /// </summary>
        public int getSalaries()
        {
            return squads.SelectMany(x => x.members).Concat(unassignedPoliceman).Sum(x => x.getSalary());
        }

        /// <summary>
        /// The upkeep of every vehicle of the fleet (each a hundredth of its price).
        /// </summary>
        public int getVehiclesMaintenance()
        {
            return squads.SelectMany(x => x.vehicles).Sum(x => x.getMaintenance());
        }

        public void addCash(int amount)
        {
            cash += amount;
        }

        /// <summary>
        /// The events this level can be offered: its own logged ones, the earthquake and the
        /// bomber, and those of the add-ons owned.
        /// </summary>
        public List<string> getPossibleEvents()
        {
            List<string> events = eventsLog.Select(x => x.id).ToList();
            events.Add("event_earthq");
            events.Add("event_bomber");
            if (GameContent.instance.hasDLCELM())
            {
                events.Add("event_concert");
                events.Add("event_riot");
            }
            if (GameContent.instance.hasDLCSaR())
            {
                events.Add("event_blizzard");
                events.Add("event_bigfire");
            }
            return events;
        }

        /// <summary>
        /// At deployment: the first logged event whose last duty has not passed becomes the level's
        /// running event (scenarioEventid), and it runs in this duty when the duty's number is one
        /// of its duties. An event set beforehand (console startevent) is kept otherwise. True when
        /// an event runs in this duty.
        /// </summary>
        public bool loadScenarioEvent()
        {
            foreach (EventLog log in eventsLog)
            {
                ScenarioEvent ev = ScenarioEvent.getEventByID(log.id);
                if (ev != null && ev.duties.Count > 0 && ev.duties.Last() >= log.dutyNo)
                {
                    scenarioEventid = log.id;
                    if (ev.duties.Contains(log.dutyNo))
                    {
                        scenarioEvent = ev;
                    }
                    break;
                }
            }
            return scenarioEvent != null;
        }

        /// <summary>
        /// Runs the duty's event for this frame.
        /// </summary>
        public void checkScenarioEvent()
        {
            if (scenarioEvent != null)
            {
                scenarioEvent.iterate();
            }
        }
    }
}
