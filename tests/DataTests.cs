/*
 * Tests the game's data layer on one city's map: level saves and the folder each mode writes to,
 * the map's roads and places, the road graph, money rules, when a logged scenario event loads, the
 * map download and the preferences. Each test gets the fresh engine, its own data folder and the
 * fixed seed of EngineTest. The constructor also points the static Preferences.cityID at the
 * Kapolei ID, which the save paths and map loading read. Tests that need the map go through
 * openCity, which copies the map file into the data folder, then builds a Game object whose
 * CityData loads it and is handed to GameManager.instance.
 */
using System.IO;
using System.Linq;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests : EngineTest
    {
        /// <summary>
        /// The city ID the tests use unless they set another. copyMap copies MapServer/ plus this
        /// ID plus .xml, and the saves are named after it.
        /// </summary>
        private const string Kapolei = "150921582";

        public DataTests()
        {
            // As in a fresh run: the people database is loaded once a run, when first drawn from.
            RandomPersonDatabase.instance = null;
            // Preferences.cityID is static and would otherwise keep the last test's value. SaveXML
            // names its file after it, as the checks at the end of
            // EachModeSavesWhereResetAndTheProfileLook show.
            Preferences.cityID = Kapolei;
        }

        /// <summary>
        /// The map of the city is put in Maps/ (as a download would) and loaded, with the content
        /// and settings the Game scene holds.
        /// </summary>
        private CityData openCity(string cityId)
        {
            // Set before copyMap and LoadMapOpt, so that both work on the same city.
            Preferences.cityID = cityId;
            copyMap(cityId);
            GameObject game = new GameObject("Game");
            game.AddComponent<PreferencesEdit>();
            game.AddComponent<GameContent>();
            // GameManager.instance is read below as soon as this component is added, and the later
            // tests also reach GameContent.instance. The components are therefore added before
            // CityData is asked to load.
            game.AddComponent<GameManager>();
            CityData city = game.AddComponent<CityData>();
            // Reads the map file for Preferences.cityID from the Maps folder that copyMap has just
            // filled.
            city.LoadMapOpt();
            // The manager is given this CityData by hand; code that reads
            // GameManager.instance.cityData, such as latLonToVect in the map test, then works on
            // the loaded map.
            GameManager.instance.cityData = city;
            return city;
        }

        [Fact]
        public void DefaultCityLevelSavesAndLoadsBackWhole()
        {
            openCity(Kapolei);
            // A default level for the open city. The cash is changed to 12345 so that the reload
            // can be checked against a value the generator did not set.
            LevelData level = LevelDataGenerator.getLevelData();
            GameManager.instance.levelData = level;
            level.cash = 12345;
            level.SaveXML();

            // LoadXML reads the file SaveXML wrote. It finds it through the same static city ID
            // and mode flags, which are unchanged in between.
            LevelData loaded = LevelData.LoadXML();
            Assert.Equal(12345, loaded.cash);
            Assert.Equal(level.squads.Select(x => x.vehicles[0].ofTypeId), loaded.squads.Select(x => x.vehicles[0].ofTypeId));
            Assert.Equal(level.unassignedPoliceman.Count, loaded.unassignedPoliceman.Count);
            Assert.Equal(level.recruitablePoliceman.Count, loaded.recruitablePoliceman.Count);
            Assert.Equal(level.infrastructure.Count, loaded.infrastructure.Count);
            PoliceSquad squad = loaded.squads[0];
            // The reloaded objects must be relinked and not hold copies. Types resolve to the very
            // GameContent instances, and each back-reference (vehicle to squad, officer to squad,
            // fighter to officer, equipment to officer) points at the reloaded object.
            Assert.Same(GameContent.instance.allTypeVehicle["ve_polcar"], squad.vehicles[0].ofType);
            Assert.Same(squad, squad.vehicles[0].assignedTo);
            TeamMember officer = squad.members[0];
            Assert.Same(squad, officer.assignedTo);
            Assert.Same(officer, officer.fighter.fighter);
            Assert.Equal(level.squads[0].members[0].appearance.name, officer.appearance.name);
            Assert.Same(GameContent.instance.allTypeEquipent["e_pistol"], officer.equipment1.ofType);
            Assert.Same(officer, officer.equipment1.assignedToPoliceman);
        }

        [Fact]
        public void EachModeSavesWhereResetAndTheProfileLook()
        {
            // One level is saved four times with only the static mode flags changed. EngineTest
            // starts with isCareer false, so the first save is a free game. The four checks below
            // follow the same order: free game, then CAMPAIGN, DAILYROUTINE and SINGLECITY.
            LevelData level = new LevelData();
            level.SaveXML();
            LevelData.isCareer = true;
            LevelData.careerMode = CareerModes.CAMPAIGN;
            level.SaveXML();
            LevelData.careerMode = CareerModes.DAILYROUTINE;
            level.SaveXML();
            LevelData.careerMode = CareerModes.SINGLECITY;
            level.SaveXML();

            Assert.True(File.Exists(dataFolder + "/FreeGames/" + Kapolei + ".xml"));
            Assert.True(File.Exists(dataFolder + "/Stories/" + Kapolei + ".xml"));
            Assert.True(File.Exists(dataFolder + "/Career/" + Kapolei + ".xml"));
            // The single-city save goes to its own path, OneCity/<city>/lastduty.xml, and not to a
            // folder per mode.
            Assert.True(File.Exists(PlayerProfileManager.oneCityLastSave(Kapolei)));
            Assert.EndsWith("OneCity/" + Kapolei + "/lastduty.xml", PlayerProfileManager.oneCityLastSave(Kapolei));
        }

        [Fact]
        public void MapLoadsItsRoadsAndPlaces()
        {
            CityData city = openCity(Kapolei);

            // The Kapolei map file holds 30 way nodes on 11 ways, and node 0 links to nodes 1 and
            // 6, in that order.
            Assert.Equal(30, city.wayNodes.Length);
            Assert.Equal(11, city.ways.Count);
            WayNode corner = city.wayNodes[0];
            Assert.Equal(new[] { 1, 6 }, corner.neighbours.Select(x => x.to.id));
            // 0.0066° of longitude at 21.335° north is about 0.684 km: 6.84 world units.
            Assert.InRange(corner.neighbours[0].cost, 6800u, 6880u);
            MapPoint station = city.POIs["police"][0];
            Assert.Equal("Wakea Street", city.ways[station.wayidx].name);
            // A point 0.0001 degrees north of the police station still resolves to the station's
            // way.
            Assert.Equal("Wakea Street", city.getWayNameFor(station.lat + 0.0001, station.lon));
            Assert.Equal(1, city.getCityLevel());

            // NearestPoint takes the spawnpoint closest to the map's far corner (xmax, ymax). On
            // this map that is the second spawnpoint.
            NearestPoint exit = new NearestPoint(new Vector2((float)city.xmax, (float)city.ymax), "spawnpoint");
            Assert.Equal(city.POIs["spawnpoint"][1].lat, exit.lat);
            // A round trip from latitude and longitude to the world and back keeps the longitude,
            // which is the x of the result, to 4 decimal places.
            Vector3 onMap = GameManager.instance.latLonToVect(station.lat, station.lon);
            Assert.Equal(station.lon, GameManager.instance.VectToLatLon(onMap.x, onMap.y).x, 4);
        }

        [Fact]
        public void RoadGraphSkipsAMissingNeighbourListOrNeighbour()
        {
            CityData city = openCity(Kapolei);
            // Two faults at once: node 0 loses its whole neighbour list, and node 1 gets a null
            // neighbour in front of its real ones.
            city.wayNodes[0].neighbours = null;
            city.wayNodes[1].neighbours.Insert(0, null);
            RoadGraph graph = new RoadGraph { cityData = city };

            graph.Scan();
            Assert.Empty(graph.nodes[0].connections);
            // Scan must skip the null and keep node 1's other neighbours in their order, each
            // mapped by its target's id to the graph node of that id.
            Assert.Equal(city.wayNodes[1].neighbours.Skip(1).Select(n => graph.nodes[n.to.id]), graph.nodes[1].connections.Select(c => c.node));
        }

        [Fact]
        public void MoneyRulesPaySquadsAndWaitingStaffButNotRecruits()
        {
            openCity(Kapolei);
            LevelData level = new LevelData();
            GameManager.instance.levelData = level;
            // buyVehicle makes squad 1 around the fire truck with no crew. generateRandomSquad
            // adds squad 2, with a police car and 2 members.
            level.buyVehicle(GameContent.instance.allTypeVehicle["ve_firetruck"]);
            PoliceSquad patrol = LevelDataGenerator.generateRandomSquad(level, "ve_polcar", 2);
            level.unassignedPoliceman.Add(new Medic());
            level.recruitablePoliceman.Add(new Fireman());
            // Unlike the squads above, this squad is returned without being added to level.squads.
            // Its van therefore counts for no upkeep below.
            PoliceSquad support = level.generateUnassignedRandomSquad("ve_medvan");

            Assert.Equal(new[] { 1, 2 }, level.squads.Select(x => x.squadNo));
            Assert.Empty(level.squads[0].members);
            Assert.DoesNotContain(support, level.squads);
            // Salaries cover squad members and the unassigned Medic, but not the recruitable
            // Fireman.
            int salaries = patrol.members.Concat(level.unassignedPoliceman).Sum(x => x.getSalary());
            Assert.Equal(salaries, level.getSalaries());
            // Fire truck 12000 and police car 5000: a hundredth of each.
            Assert.Equal(170, level.getVehiclesMaintenance());
            level.cash = 100;
            // addCash lets cash go below zero: 100 minus 170 leaves -70.
            level.addCash(-level.getVehiclesMaintenance());
            Assert.Equal(-70, level.cash);

            level.setReportPopularity("rep_cat", 3);
            // Setting a report's popularity twice updates its single entry. A popularity of 0 is
            // kept, not removed.
            level.setReportPopularity("rep_cat", 0);
            Assert.Equal(0, level.reportPopularities.Single().pop);
        }

        [Fact]
        public void ScenarioEventRunsOnItsDutiesOnly()
        {
            LevelData level = new LevelData();
            // An event logged for duty 1: loadScenarioEvent does not start it yet, but it does
            // record its id.
            level.eventsLog.Add(new EventLog("event_sf", 1));
            Assert.False(level.loadScenarioEvent());
            Assert.Equal("event_sf", level.scenarioEventid);

            // With dutyNo 2 the same log entry loads a ScenarioEventSF. An entry at 3 gives
            // neither an event nor an id.
            level.eventsLog[0].dutyNo = 2;
            Assert.True(level.loadScenarioEvent());
            Assert.IsType<ScenarioEventSF>(level.scenarioEvent);

            LevelData later = new LevelData();
            later.eventsLog.Add(new EventLog("event_sf", 3));
            Assert.False(later.loadScenarioEvent());
            Assert.Null(later.scenarioEventid);
        }

        [Fact]
        public void MapDownloadsFromTheServerStandIn()
        {
            MapDownloader downloader = new GameObject("Downloader").AddComponent<MapDownloader>();
            Assert.StartsWith("file://", downloader.serverUrl);
            // Cleared so that the wait below can tell when checkTranslator has set it from the
            // name "kapolei".
            Preferences.cityID = string.Empty;
            downloader.downloadCity("31888577");
            downloader.StartCoroutine(downloader.checkTranslator("kapolei"));
            // The files are read in the background: frames run until both are in (5 s at most).
            for (int i = 0; i < 250 && !(File.Exists(dataFolder + "/Maps/31888577.xml") && Preferences.cityID == Kapolei); i++)
            {
                System.Threading.Thread.Sleep(20);
                EngineHost.RunSeconds(0.05f);
            }

            Assert.Equal(Kapolei, Preferences.cityID);
            // The localized name comes from the translations that checkTranslator fetched.
            Assert.Equal("Sandomierz", new GameObject("Content").AddComponent<GameContent>().getLocalizedName("31888577"));
            Preferences.cityID = "31888577";
            CityData city = new GameObject("City").AddComponent<CityData>();
            // Loads the downloaded map, set as the current city just above, to show the file
            // arrived whole.
            city.LoadMapOpt();
            Assert.Equal(2, city.POIs["spawnpoint"].Count);
        }

        [Fact]
        public void PreferencesLoadBackWhatWasSaved()
        {
            PreferencesEdit preferences = new GameObject("Preferences").AddComponent<PreferencesEdit>();
            // 600 is the default before anything is saved.
            Assert.Equal(600f, preferences.dutyTimeDef);
            // The city ID saved is null, yet after loading it is the Kapolei ID again. The load
            // therefore does not hand a null city back.
            Preferences.cityID = null;
            preferences.dutyTimeDef = 30;
            preferences.quickQuotes = true;
            preferences.savePreferences();
            // Zeroed so that the value 30 can only come back from the saved preferences.
            preferences.dutyTimeDef = 0;

            preferences.loadPreferences();
            Assert.Equal(30f, preferences.dutyTimeDef);
            Assert.True(preferences.quickQuotes);
            Assert.Equal(Kapolei, Preferences.cityID);
        }
    }
}
