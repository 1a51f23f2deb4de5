namespace Call911.Police
{
    using System.Collections.Generic;
    using Call911.Behaviour;
    using Call911.GameLogic;
    using Call911.General;
    using Call911.Managers;
    using Call911.Report;
    using LocalizationEditor;
    using TouchScript.Gestures;
    using UnityEngine;

    /// <summary>
    /// A unit on the map: its squad, its behaviour and the people it carries. The player's orders
    /// go to the behaviour's current state, which decides whether the unit follows them.
    /// </summary>
    public class PoliceBase : BaseLivingThing
    {
        public Squad squad;
        public PoliceBehaviourComponent behaviour;
        public List<EventCriminal> criminalsInCar = new List<EventCriminal>();
        public List<Injuried> injuriedInCar = new List<Injuried>();
        public bool inSearchArea;

        /// <summary>
        /// A press on the unit (the gesture on its first child) selects it.
        /// </summary>
        private void Start()
        {
            transform.GetChild(0).GetComponentInChildren<PressGesture>().Pressed += (sender, e) => GameManager.instance.gameEvents.RaiseOnPoliceSelect(this);
        }

        /// <summary>
        /// Near a building that is home for its vehicle type (prison, hospital) the unit hands over
        /// the people it carries, and they count in the duty statistics.
        /// </summary>
        private void Update()
        {
            if (criminalsInCar.Count + injuriedInCar.Count == 0)
            {
                return;
            }
            foreach (ObjectBase building in GameManager.instance.infastructureList)
            {
                if (building.infrastructure.ofType.homeFor == squad.vehicles[0].ofType.type && Follower.IsNearTarget(building.transform.position))
                {
                    Statistics statistics = GameManager.instance.levelData.statistics;
                    statistics.criminalsCatched += criminalsInCar.Count;
                    statistics.injuriedInHospital += injuriedInCar.Count;
                    criminalsInCar.Clear();
                    injuriedInCar.Clear();
                    GetComponent<PoliceVisual>().fillSeats(0);
                    return;
                }
            }
        }

        public bool hasFreePlace()
        {
            return criminalsInCar.Count < ((PoliceSquad)squad).getMaxCriminals();
        }

        public bool hasFreeMedicalPlace()
        {
            return injuriedInCar.Count < ((PoliceSquad)squad).getMaxInjuried();
        }

        public void takeCriminal(EventCriminal criminal)
        {
            criminalsInCar.Add(criminal);
            GetComponent<PoliceVisual>().fillSeats(criminalsInCar.Count + injuriedInCar.Count);
        }

        public void takeInjuried(Injuried injuried)
        {
            injuriedInCar.Add(injuried);
            GetComponent<PoliceVisual>().fillSeats(criminalsInCar.Count + injuriedInCar.Count);
        }

        /// <summary>
        /// The squad has left its report's scene: the assignment ends, and a unit still on site
        /// goes to base with the people it carries, or back to patrol. A unit already sent on to
        /// another report (a revealed search) keeps that order.
        /// </summary>
        public void reportFinished()
        {
            if (behaviour.getState() is PoliceBehaviourStateOnway)
            {
                return;
            }
            behaviour.removeAssignation();
            if (behaviour.getState() is PoliceBehaviourStateOnsite)
            {
                if (criminalsInCar.Count + injuriedInCar.Count > 0)
                {
                    behaviour.getState().goToBase();
                }
                else
                {
                    behaviour.statePatrol.setActive();
                }
            }
        }

        /// <summary>
        /// Says the localized radio line "radio.TEXTID" ({1} replaced by value): over the unit for
        /// time game seconds and on the news ticker; playradio plays the driver's voice for it and
        /// register also writes it to the log.
        /// </summary>
        public void tellOnRadio(string textid, int time = 3, bool playradio = false, string value = "", bool register = false)
        {
            string text = LEManager.Get("radio." + textid).Replace("{1}", value);
            GetComponent<PoliceVisual>().showRadio(text, time);
            GameManager.instance.topPanel.newsTopPanel.addNewText(this, "#" + squad.squadNo + ": " + text);
            if (playradio)
            {
                AudioSource voice = GetComponent<AudioSource>();
                voice.clip = Resources.Load<AudioClip>("Audio/Radio/" + ((PoliceSquad)squad).getVoiceId() + "/" + textid);
                voice.Play();
            }
            if (register)
            {
                Debug.Log("Radio #" + squad.squadNo + ": " + text);
            }
        }

        /// <summary>
        /// Takes the squad off its report's scene.
        /// </summary>
        public void leaveReportOrder()
        {
            behaviour.getTargetReport().reportInstance.eventScene.removeSquad(squad);
        }

        public void GoToPoint(Vector3 point)
        {
            behaviour.getState().goToPlace(point);
        }

        public void GoToReport(ReportBase report)
        {
            behaviour.getState().goToReport(report);
        }

        public void ReactToVision(ReportBase report)
        {
            behaviour.getState().ReactToVision(report);
        }

        /// <summary>
        /// Called after the unit became the selected one; selecting it again while it is already
        /// selected (Tab selects twice) brings the camera to it.
        /// </summary>
        public void selectThis()
        {
            if (GetComponent<PoliceVisual>().selection.activeSelf)
            {
                CameraWork.instance.follow(transform);
            }
        }

        public void setLocation(double lat, double lon)
        {
            transform.localPosition = GameManager.instance.latLonToVect(lat, lon);
        }

        /// <summary>
        /// The place the squad was deployed at on its last duty (lon, lat), or a random station of
        /// its type for a squad never deployed.
        /// </summary>
        public void setDefaultLocation()
        {
            if (squad.assignedToPlace == Vector2.zero)
            {
                GameManager.instance.assignToRandomStation(this);
            }
            else
            {
                setLocation(squad.assignedToPlace.y, squad.assignedToPlace.x);
            }
        }
    }
}
