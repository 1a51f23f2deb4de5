/*
 * Loads the Game scene for the Kapolei map in the constructor, with both tutorial preferences off,
 * and keeps its GameManager for every test. The helpers build on each other: deploy clicks the
 * deployment button, startDuty deploys and starts a duty, unit and report pick or add the objects
 * a test works on, and runUntil steps frames until a condition holds or time runs out. Tests drive
 * the game with clicks, key and mouse presses and direct calls, then check behaviour state names,
 * follower paths and positions. The last test swaps in a small road graph of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Call911.Behaviour;
using Call911.Follower;
using Call911.GameLogic;
using Call911.GUI;
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using LocalizationEditor;
using Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Units on the map of the first city: deployment, dispatch along the roads, the on-way state,
    /// patrol and vision, the radio ticker, selection, air units, and the road graph's routes.
    /// </summary>
    public class UnitTests : EngineTest
    {
        /// <summary>
        /// Map id that is copied into the data folder and chosen as the city before the scene
        /// starts.
        /// </summary>
        private const string Kapolei = "150921582";

        private readonly GameManager game;

        public UnitTests()
        {
            SceneBuilder.RegisterScenes();
            // Both tutorial preferences are set before StartScene, so the scene opens with them.
            Preferences.showTutorial = false;
            Preferences.searchTutorialCompleted = true;
            copyMap(Kapolei);
            Preferences.cityID = Kapolei;
            EngineHost.StartScene("Game");
            EngineHost.RunSeconds(0.5f);
            game = GameManager.instance;
        }

        private void deploy()
        {
            EngineHost.Click(GameObject.Find("UIRoot (Management)/Canvas/StartDeployment"));
            EngineHost.RunSeconds(1f);
        }

        /// <summary>
        /// Deploys and starts a duty in which no call or random report comes by itself.
        /// </summary>
        private void startDuty()
        {
            deploy();
            EngineHost.Click(GameObject.Find("DutyUI/TopPanel/StartDutyButton"));
            EngineHost.Frame();
            // The timers are written after the start click and its frame.
            game.levelData.scenarioConversations.timeToNextCall = 1000;
            game.reportGenerator.timeToNextGeneration = 1000;
        }

        private PoliceBase unit(string type)
        {
            // Picks the first unit whose first vehicle has the given service type; First throws
            // when no deployed unit has it.
            return game.policeList.First(p => p.squad.vehicles[0].ofType.type == type);
        }

        private ReportBase report()
        {
            // Adds a rep_beating report and returns its ReportBase, reached through the report's
            // event scene.
            return game.addReportByID("rep_beating").eventScene.reportBase;
        }

        private static bool runUntil(Func<bool> done, float seconds)
        {
            // Checks done before every frame and advances simulated time by FrameStep, so with a
            // FrameStep of 0.02 and 1 second at most 50 frames run; done is called once more for
            // the result, so a predicate that asserts also checks the last state.
            for (float t = 0; t < seconds && !done(); t += EngineHost.FrameStep)
            {
                EngineHost.Frame();
            }
            return done();
        }

        private static bool onSegment(Vector3 from, Vector3 to, Vector3 point)
        {
            Vector2 line = (Vector2)to - (Vector2)from;
            Vector2 offset = (Vector2)point - (Vector2)from;
            // Projects the point onto the segment in the XY plane and clamps t to 0..1; the 1e-6
            // floor keeps a zero-length segment from dividing by zero and turns it into a distance
            // check to from. For from (0,0) and to (4,0), point (2,0.005) gives t 0.5 and distance
            // 0.005, so true; point (5,0) clamps to t 1 and distance 1, so false.
            float t = Mathf.Clamp01((offset.x * line.x + offset.y * line.y) / Mathf.Max(line.sqrMagnitude, 1e-6f));
            return Vector2.Distance((Vector2)from + line * t, point) < 0.01f;
        }

        [Fact]
        public void DeploymentPutsAUnitOfEachSquadAtAStationOfItsService()
        {
            deploy();

            // Units come in the order of the level's squads, one per squad.
            Assert.Equal(game.levelData.squads.Select(s => s.squadNo), game.policeList.Select(p => p.squad.squadNo));
            // Maps each service type to the POI key of its stations; each unit must stand exactly
            // on one of those POIs, be its squad's UI element and be patrolling.
            var stations = new Dictionary<string, string> { { "police", "police" }, { "fire", "fire_station" }, { "medical", "hospital" } };
            foreach (PoliceBase unit in game.policeList)
            {
                Assert.Same(unit, unit.squad.uiElement);
                Assert.Contains(game.cityData.POIs[stations[unit.squad.vehicles[0].ofType.type]], p => game.latLonToVect(p.lat, p.lon) == unit.transform.localPosition);
                Assert.Equal("PATROL", unit.behaviour.getStateName());
            }
            // The units tab holds one UnitPanel per unit.
            Assert.Equal(game.policeList.Count, UnitsTab.instance.tabController.container.GetComponentsInChildren<UnitPanel>().Length);
        }

        [Fact]
        public void AClickedUnitSentToAReportDrivesThereAlongTheRoadsAndJoinsItsScene()
        {
            startDuty();
            ReportBase target = report();
            PoliceBase police = unit("police");
            // Clicking the unit's first child selects it.
            EngineHost.Click(police.transform.GetChild(0).gameObject);
            Assert.Same(police, game.SelectedPoliceTeam);

            List<Vector3> roadPoints = game.cityData.wayNodes.Select(n => game.latLonToVect(n.lat, n.lon)).ToList();
            Vector3 start = police.transform.position;
            // Moving the report to the road node farthest from the unit forces a long road route;
            // OrderBy sorts nearest first, so Last is the farthest.
            target.transform.position = roadPoints.OrderBy(p => Vector3.Distance(p, start)).Last();
            EngineHost.Click(target.gameObject);
            Assert.Equal("ONWAY", police.behaviour.getStateName());
            List<Vector3> route = new List<Vector3>(police.Follower.myPath);
            Assert.True(route.Count > 2);
            // Every route point but the last must be a road node within 0.01, and the last is the
            // report's exact position.
            Assert.All(route.Take(route.Count - 1), p => Assert.Contains(roadPoints, r => Vector3.Distance(r, p) < 0.01f));
            Assert.Equal(target.transform.position, route.Last());

            // Starting the route at the unit's position makes the first leg run from where the
            // unit was; each frame the unit must lie on some leg until the report lists its squad
            // on site.
            route.Insert(0, start);
            Assert.True(runUntil(() =>
            {
                Assert.Contains(route.Zip(route.Skip(1)), leg => onSegment(leg.First, leg.Second, police.transform.position));
                return target.getTeamsOnSite().Contains(police.squad);
            }, 120));
            Assert.IsAssignableFrom<PoliceBehaviourStateOnsite>(police.behaviour.getState());
            Assert.Equal(target.transform.position, police.transform.position);
            // Once on site the unit stands on the report and is no longer among its assigned
            // teams.
            Assert.DoesNotContain(police, target.assignedTeams);
        }

        [Fact]
        public void ARightPressOnTheMapSendsTheSelectedUnitThere()
        {
            startDuty();
            PoliceBase police = unit("police");
            Vector3 place = police.transform.position + new Vector3(3f, 0f, 0f);
            EngineHost.Click(police.transform.GetChild(0).gameObject);
            EngineHost.SetMouse(place);
            // PressMouse(1) is the right button; the earlier click made the unit the selected one
            // the press sends.
            EngineHost.PressMouse(1);
            EngineHost.Frame();

            Assert.Equal("ONWAY", police.behaviour.getStateName());
            // The path ends exactly at the pressed point, and the unit goes back to patrol within
            // 30 seconds.
            Assert.Equal(place, police.Follower.myPath.Last());
            Assert.True(runUntil(() => police.behaviour.getStateName() == "PATROL", 30));
        }

        [Fact]
        public void OnTheWayAUnitReturnsToPatrolAtAPlaceAndChasesAFleeingReportUntilOnSite()
        {
            startDuty();
            PoliceBase police = unit("police");
            police.GoToPoint(police.transform.position + new Vector3(3f, 0f, 0f));
            Assert.Equal("ONWAY", police.behaviour.getStateName());
            // A point target leaves the behaviour without a target report.
            Assert.Null(police.behaviour.getTargetReport());
            Assert.True(runUntil(() => police.behaviour.getStateName() == "PATROL", 30));

            ReportBase runner = report();
            police.GoToReport(runner);
            Assert.Equal("ONWAY", police.behaviour.getStateName());
            // The runner is given a speed and started; one frame later the unit chases it,
            // following the runner's follower.
            runner.Follower.maxSpeed = 0.3f;
            runner.startMove();
            EngineHost.Frame();
            Assert.Equal("CHASE", police.behaviour.getStateName());
            Assert.Same(runner.Follower, police.Follower.followedObject);

            Assert.True(runUntil(() => runner.getTeamsOnSite().Contains(police.squad), 120));
            Assert.IsAssignableFrom<PoliceBehaviourStateOnsite>(police.behaviour.getState());
            // On site the unit has no path left.
            Assert.Null(police.Follower.myPath);
            // Caught, the runner stops where it is.
            Vector3 caught = runner.transform.position;
            EngineHost.RunSeconds(5f);
            Assert.Equal(caught, runner.transform.position);
        }

        [Fact]
        public void AnAirUnitFliesStraightAndChasesAFleeingReport()
        {
            startDuty();
            // A helicopter squad is made for the test and placed at the city's ymin and xmin.
            PoliceBase heli = game.CreatePoliceBase(game.levelData.generateUnassignedRandomSquad("ve_polheli"), false, true);
            heli.setLocation(game.cityData.ymin, game.cityData.xmin);
            ReportBase runner = report();
            Vector3 start = heli.transform.position;

            heli.GoToReport(runner);
            // An air unit's path is the single point of the report, so after 2 seconds it must lie
            // on the straight line from its start.
            Assert.Equal(new[] { runner.transform.position }, heli.Follower.myPath);
            EngineHost.RunSeconds(2f);
            Assert.NotEqual(start, heli.transform.position);
            Assert.True(onSegment(start, runner.transform.position, heli.transform.position));

            runner.Follower.maxSpeed = 0.3f;
            runner.startMove();
            // Once the runner moves, the helicopter must switch to CHASE within a second and reach
            // it within 120.
            Assert.True(runUntil(() => heli.behaviour.getStateName() == "CHASE", 1));
            Assert.Same(runner.Follower, heli.Follower.followedObject);
            Assert.True(runUntil(() => runner.getTeamsOnSite().Contains(heli.squad), 120));
        }

        [Fact]
        public void APatrolRoamsAroundItsBaseAndDrivesToAReportItSees()
        {
            startDuty();
            PoliceBase police = unit("police");
            Vector3 basePoint = police.transform.position;
            // Three patrol legs: each picks a point within 10 units of the base on x and y, and
            // its path must clear within 40 seconds.
            for (int leg = 0; leg < 3; leg++)
            {
                Assert.True(runUntil(() => police.Follower.myPath != null, 10));
                Vector3 patrolPoint = police.Follower.myPath.Last();
                Assert.True(Mathf.Abs(patrolPoint.x - basePoint.x) <= 10f && Mathf.Abs(patrolPoint.y - basePoint.y) <= 10f);
                Assert.True(runUntil(() => police.Follower.myPath == null, 40));
            }

            ReportBase seen = report();
            // Full visibility and a place one unit away let the patrol see the report within a
            // second and head for it.
            seen.reportInstance.ofType.visibility = 1f;
            seen.transform.position = police.transform.position + new Vector3(1f, 0f, 0f);
            Assert.True(runUntil(() => police.behaviour.getTargetReport() == seen, 1));
            Assert.Equal("ONWAY", police.behaviour.getStateName());
        }

        [Fact]
        public void RadioLinesShowOverTheUnitAndOnTheTickerWhoseEntriesSelectTheirUnit()
        {
            startDuty();
            PoliceBase first = unit("police");
            PoliceBase second = unit("fire");
            // The fire unit's line replaces {1} in radio.isaw with FIRE; the ticker's latest entry
            // is prefixed with # and the squad number and belongs to that unit.
            first.tellOnRadio("go", 3, true);
            second.tellOnRadio("isaw", 3, false, "FIRE");

            NewsTopPanel news = game.topPanel.newsTopPanel;
            Assert.Equal("#" + second.squad.squadNo + ": " + LEManager.Get("radio.isaw").Replace("{1}", "FIRE"), news.latest.GetComponentInChildren<Text>().text);
            Assert.Same(second, news.latest.reporter);
            // The first unit's bubble shows its own line.
            Text bubble = first.GetComponent<PoliceVisual>().radioText;
            Assert.Equal(LEManager.Get("radio.go"), bubble.text);
            Assert.True(bubble.gameObject.activeSelf);

            // Opening the ticker lists the older entry, whose click selects the first unit; the
            // bubble is hidden once 3 seconds have run.
            news.showhide();
            EngineHost.Frame();
            NewsButton older = news.restContainer.GetComponentInChildren<NewsButton>();
            Assert.Same(first, older.reporter);
            EngineHost.Click(older.gameObject);
            Assert.Same(first, game.SelectedPoliceTeam);
            EngineHost.RunSeconds(3f);
            Assert.False(bubble.gameObject.activeSelf);
        }

        [Fact]
        public void TabSelectsTheNextUnitAndBringsTheCameraToIt()
        {
            startDuty();
            PoliceBase first = game.policeList[0];
            PoliceBase next = game.policeList[1];
            EngineHost.Click(first.transform.GetChild(0).gameObject);
            Assert.True(first.GetComponent<PoliceVisual>().selection.activeSelf);

            // Tab moves selection and its marker from policeList[0] to policeList[1], and within 2
            // seconds the camera is within 1 unit of the new unit.
            EngineHost.PressKey(KeyCode.Tab);
            EngineHost.Frame();
            Assert.Same(next, game.SelectedPoliceTeam);
            Assert.False(first.GetComponent<PoliceVisual>().selection.activeSelf);
            Assert.True(next.GetComponent<PoliceVisual>().selection.activeSelf);
            EngineHost.RunSeconds(2f);
            Assert.True(Vector2.Distance(CameraWork.instance.transform.position, next.transform.position) < 1f);
        }

        [Fact]
        public void TheRoadRouteIsTheCheapestAndStraightWhenNoRoadJoins()
        {
            CityData city = new GameObject("SmallCity").AddComponent<CityData>();
            // With both factors 1, a node's lon and lat become its x and y, as the expected path
            // shows.
            city.lonFactor = 1;
            city.latFactor = 1;
            // Node 4 has no roads; nodes 0 and 1 join directly at cost 5000, through node 2 at
            // 2300 + 2300 = 4600, and through node 3 at 3700 + 3700 = 7400.
            WayNode[] nodes = { node(0, 0, 0), node(1, 4, 0), node(2, 2, 1), node(3, 2, -3), node(4, 9, 9) };
            link(nodes[0], nodes[1], 5000);
            link(nodes[0], nodes[2], 2300);
            link(nodes[2], nodes[1], 2300);
            link(nodes[0], nodes[3], 3700);
            link(nodes[3], nodes[1], 3700);
            city.wayNodes = nodes;
            // The game's city data is replaced by this graph so the follower routes over it.
            game.cityData = city;
            GroundFollower car = new GameObject("Car").AddComponent<GroundFollower>();
            car.transform.position = new Vector3(-1, 0, 0);

            car.GoTo(new Vector3(4, 0.5f, 0), null);
            // From (-1,0) the car starts at node 0, takes the cheapest way through node 2, and
            // ends on the target itself in place of node 1.
            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(2, 1, 0), new Vector3(4, 0.5f, 0) }, car.myPath);
            car.GoTo(new Vector3(9, 9, 0), null);
            // Node 4 has no neighbours, so the path is the target alone, a straight drive.
            Assert.Equal(new[] { new Vector3(9, 9, 0) }, car.myPath);
        }

        private static WayNode node(int id, double lon, float lat)
        {
            // Each node gets its own empty neighbour list for link to fill.
            return new WayNode { id = id, lon = lon, lat = lat, neighbours = new List<WayNeighbour>() };
        }

        private static void link(WayNode a, WayNode b, uint cost)
        {
            // Links both ways with the same cost, so the graph is undirected.
            a.neighbours.Add(new WayNeighbour { to = b, cost = cost });
            b.neighbours.Add(new WayNeighbour { to = a, cost = cost });
        }
    }
}
