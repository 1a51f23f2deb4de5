namespace Call911.Report
{
    using System.Collections.Generic;
    using System.Linq;
    using Call911.Assets;
    using Call911.GameLogic;
    using Call911.General;
    using Call911.GUI;
    using Call911.Managers;
    using Call911.Police;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// A report's object on the map. It keeps the units assigned to it, shows the crews on site in
    /// the on-site window, can hold a search area and can move along the roads (a fleeing car).
    /// A click opens the report, or sends the selected unit or the armed reinforcement to it.
    /// </summary>
    public class ReportBase : BaseLivingThing, IPointerClickHandler
    {
        public ReportInstance reportInstance;

        /// <summary>
        /// A report still to be found by a search: not seen by patrols and not in the reports tab.
        /// </summary>
        public bool hided;

        public GameObject searchAreaPanel;

        public List<PoliceBase> assignedTeams = new List<PoliceBase>();

        public OnSiteDetailsPanel OnSiteWindow
        {
            get { return reportInstance.reportWindow != null ? reportInstance.reportWindow.onSiteDetailsPanel : null; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            select();
        }

        public void select()
        {
            GameManager gm = GameManager.instance;
            if (UnitsTab.instance.checkReinforceHandler())
            {
                // The armed reinforcement (the fire plane only to a fire) comes when the right
                // button is next released. The click counts as the placing's first press, so the
                // right press that places it does not send one more to the map point.
                if (++CityImput.rightClickNum == 1 && UnitsTab.instance.canSendReinforcement(reportInstance))
                {
                    StartCoroutine(UnitsTab.instance.startSpawnReinforcement(() => { gm.SelectedPoliceTeam.GoToReport(this); }));
                }
            }
            else if (gm.SelectedPoliceTeam != null)
            {
                gm.gameEvents.RaiseOnReportSelected(this);
            }
            else
            {
                showAndFollow();
                gm.showReportPanel(reportInstance);
            }
        }

        public void showAndFollow()
        {
            CameraWork.instance.follow(transform);
        }

        public void addAssigned(PoliceBase unit)
        {
            if (!assignedTeams.Contains(unit))
            {
                assignedTeams.Add(unit);
            }
        }

        public List<Squad> getTeamsOnSite()
        {
            return reportInstance.eventScene.getSquads();
        }

        /// <summary>
        /// An arrived squad's members join the on-site window.
        /// </summary>
        public void addResolvingPatrolUI(PoliceBase unit)
        {
            if (OnSiteWindow)
            {
                foreach (TeamMember member in unit.squad.members)
                {
                    OnSiteWindow.addPoliceman(member);
                }
            }
        }

        public void removeResolvingPatrolUI(PoliceBase unit)
        {
            if (OnSiteWindow)
            {
                foreach (TeamMember member in unit.squad.members)
                {
                    OnSiteWindow.removePoliceman(member);
                }
            }
        }

        public void resolvedBy(PoliceBase unit)
        {
            GameManager.instance.CollectReport(this, unit);
        }

        /// <summary>
        /// The crews leave, units on the way turn back, and the report counts as failed.
        /// </summary>
        public void failReport()
        {
            reportInstance.eventScene.removeAll();
            reportInstance.detachAllAsigned("unable");
            GameManager.instance.FailReport(reportInstance);
        }

        /// <summary>
        /// The search area around the report: sectors that units search, scaled by the type's
        /// searchArea.
        /// </summary>
        public void spawnSearchArea()
        {
            searchAreaPanel = PrefabsDatabase.instance.Spawn("SearchArea");
            searchAreaPanel.transform.SetParent(transform, false);
            searchAreaPanel.transform.localScale = Vector3.one * reportInstance.ofType.searchArea;
        }

        /// <summary>
        /// Moves the report to the road point nearest to position that no other report takes,
        /// looking at up to tries points.
        /// </summary>
        public void setNearestPossiblePosition(Vector2 position, int tries)
        {
            foreach (Vector3 point in roadPointsByDistance(position).Take(tries))
            {
                transform.position = point;
                if (!GameManager.instance.reportList.Exists(r => r != this && r.transform.position == point))
                {
                    break;
                }
            }
            Vector2 latLon = GameManager.instance.VectToLatLon(transform.position.x, transform.position.y);
            reportInstance.lon = latLon.x;
            reportInstance.lat = latLon.y;
        }

        public static Vector3 getNearestPath(Vector3 position)
        {
            return roadPointsByDistance(position).First();
        }

        private static IEnumerable<Vector3> roadPointsByDistance(Vector3 position)
        {
            GameManager gm = GameManager.instance;
            position.z = 0;
            return gm.cityData.wayNodes.Select(node => gm.latLonToVect(node.lat, node.lon)).OrderBy(point => Vector3.Distance(point, position));
        }

        /// <summary>
        /// A report whose type is already on the run starts driving away.
        /// </summary>
        public void startBehaviour()
        {
            if (reportInstance.ofType.onRunAlready > 0)
            {
                startMove();
            }
        }

        /// <summary>
        /// Drives to a random road point, then on to the next, until a unit reaches it (the unit's
        /// arrival stops it).
        /// </summary>
        public void startMove()
        {
            WayNode[] nodes = GameManager.instance.cityData.wayNodes;
            WayNode next = nodes[Random.Range(0, nodes.Length)];
            Follower.GoTo(GameManager.instance.latLonToVect(next.lat, next.lon), startMove);
        }
    }
}
