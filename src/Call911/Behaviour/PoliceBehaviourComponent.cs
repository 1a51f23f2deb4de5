/*
 * Runs a police unit as a state machine with an order queue. Initialize builds six state objects
 * that each hold this component and starts the unit in patrol. Update then calls behave on the
 * current state while game time advances. Game events and player selection go to the current
 * state, which calls back into GoToPlace or GoToReport. Those calls force a new order, switch
 * state and steer the Follower. targetReport links the unit to one report, and removeAssignation
 * breaks that link on both sides.
 */
using System;
using Call911.General;
using Call911.Managers;
using System.Collections.Generic;
using Call911.Follower;
using Call911.Report;
using UnityEngine;
using Call911.Police;
using LocalizationEditor;


namespace Call911.Behaviour
{
    public class PoliceBehaviourComponent : BaseComponent<BaseLivingThing>, IBehaviour, IEventSubscriber, IInitializable
    {
        public PoliceBase policeBase;
        [SerializeField]
        private PoliceBehaviourState behaviourState; 

        public PoliceBehaviourStatePatrol statePatrol;
        public PoliceBehaviourStateOnway stateOnway;
        public PoliceBehaviourStateFighting stateFighting;
        public PoliceBehaviourStateOnsite stateOnsite;
        public PoliceBehaviourStateChase stateChaseing;
        public PoliceBehaviourStateOff stateOff;

        /// <summary>
        /// Orders wait here in arrival order. currentOrder is the one that was last executed, and
        /// it is null when the unit is idle.
        /// </summary>
        public Queue<Order> ordersList = new Queue<Order>();
   
        public Order currentOrder;
        public ReportBase targetReport;

        private Sprite cachedSprite;
        private string cachedName = string.Empty;
        /// <summary>
        /// cachedState starts empty, so the first checkCacheUpdate that finds a named state loads
        /// the icon and text.
        /// </summary>
        private string cachedState = string.Empty;

        public void Awake()
        {
            // policeBase must be set before any movement or radio call, because nearly every
            // method below reaches through it.
            policeBase = GetComponent<PoliceBase>();
        }

        public ReportBase getTargetReport()
        {
            return targetReport;
        }


        #region orders 

        /// <summary>
        /// An idle unit executes the order at once. A busy unit queues it, and the queued order
        /// runs only when executeNextOrder is called.
        /// </summary>
        public void addOrder( Order order)
        {
            if (currentOrder == null)
            {
                currentOrder = order;
                currentOrder.execute();
            }
            else
            {
                ordersList.Enqueue(order);
            }
        }

        /// <summary>
        /// Each queued order gets cancel() before the queue is emptied. The current order is
        /// released by nulling the reference.
        /// </summary>
        public void cancelOrders()
        {
            currentOrder = null;
            foreach (Order ord in ordersList)
            { 
                ord.cancel();
            }
            ordersList.Clear();
        }


        /// <summary>
        /// Reloads only when the state name changes and returns true so the caller can refresh its
        /// display. For example, a switch to ONSITE loads "Icons/Status/ONSITEStatusIcon" and the
        /// localized key "unitstatus.ONSITE".
        /// </summary>
        internal bool checkCacheUpdate()
        {
            if(cachedState!=getStateName())
            {
                cachedState = getStateName();
                cachedSprite = Resources.Load<Sprite>("Icons/Status/" + getStateName() + "StatusIcon");
                cachedName = LEManager.Get("unitstatus." + getStateName());
                return true;
            }
            return false;
        }

        internal Sprite getStateIconCached()
        {
            return cachedSprite;
        }

        internal string getStateNameCached()
        {
            return cachedName;
        }

        /// <summary>
        /// cancelOrders leaves currentOrder null, so the forced order always executes immediately
        /// instead of being queued.
        /// </summary>
        public void forceOrder(Order forced)
        {
            cancelOrders();
            addOrder(forced);
        }

        public Order getNextOrder( )
        {
            if (ordersList.Count > 0)
            {
                return ordersList.Dequeue();
            }
            else
                return null;
        }

        public void executeNextOrder()
        {
            // On an empty queue currentOrder becomes null, so the next addOrder runs at once.
            currentOrder = getNextOrder( );
            if (currentOrder != null)
                currentOrder.execute();
        }

        #endregion


        #region state change
        /// <summary>
        /// Only swaps the reference, with no exit or enter hooks. Each state's setActive calls this
        /// and then does its own setup.
        /// </summary>
        public void changeStateTo( PoliceBehaviourState newState)
        {
            Debug.Log("change state to: " + newState.getName() ,this);
            behaviourState = newState;
        }

        /// <summary>
        /// The steps run in order: the off state aborts movement, the squad leaves the report's
        /// scene, the GameObject is deactivated so Update stops, and the GameManager checks whether
        /// duty has ended. targetReport must be non-null here.
        /// </summary>
        public void goOff()
        { 
            Debug.LogWarning("Team goes OFF!");
            stateOff.setActive();
            targetReport.reportInstance.eventScene.removeSquad(policeBase.squad);
            policeBase.gameObject.SetActive(false);
            Singleton<GameManager>.instance.checkIfEndDuty();
        }



        #endregion
        #region IBehaviour implementation
        public void StartLogic()
        {
        }

        public void StopLogic()
        {
        }
        #endregion

        public PoliceBehaviourState getState()
        {
            return behaviourState;
        }

        public string getStateName()
        {
            return behaviourState.getName();
        }

        public void SubscribeToEvents(GameEvents events )
        {
            // Unsubscribe with the same GameEvents instance, or the handlers stay attached.
            events.OnCallAllToReport += onCallAllAvailableUnits;
            events.OnReportSelected += OnReportSelected;
        }

        public void UnSubscribeFromEvents(GameEvents events)
        {
            events.OnCallAllToReport -= onCallAllAvailableUnits;
            events.OnReportSelected -= OnReportSelected;
        }

        #region navigation

        /// <summary>
        /// The unit first drops any report and follow target. With changeState false the current
        /// state is kept. With no onEnd given, arrival calls GetReadyForNextCall, which returns the
        /// unit to patrol.
        /// </summary>
        public void GoToPlace(Vector3 point, bool changeState = true, Action onEnd = null)
        {
            removeAssignation();
            forceOrder(new OrderGoToPlace(point, this.policeBase));
            if (changeState)
                stateOnway.setActive();
            if (onEnd == null)
                onEnd = GetReadyForNextCall;
            BaseObject.Follower.GoTo(point, onEnd);
        }

        public void GoToReport(ReportBase report)
        {   
            // The order is forced and the onway state is set before the assignment changes.
            forceOrder(new OrderGoToReport(report, this.policeBase));
            stateOnway.setActive();
            Debug.Log("Going to a report",this);
            GetComponent<PoliceVisual>().setSyreneBlue();
            // removeAssignation must come before targetReport is set, or it would clear the new
            // report straight away.
            removeAssignation();
            targetReport = report;
            report.addAssigned(this.policeBase);

            // The report's Follower is expected to be a GroundFollower. A non-null path means the
            // report is moving, so the unit chases it instead of driving to a fixed point.
            GroundFollower reportFollower = report.Follower as GroundFollower;
            if (reportFollower.myPath!=null)
            {
                stateChaseing.setActive();
                BaseObject.Follower.follow(reportFollower);
            }
            else
            {
                // Clearing the follow target keeps an earlier chase from steering the unit away
                // from the fixed destination.
                BaseObject.Follower.followedObject = null; 
                BaseObject.Follower.GoTo(report.transform.position , OnPositionReach);
            }
        }
        private void OnReportSelected(ReportBase report)
        {
            // Every police unit receives this event; only the currently selected team reacts. The
            // state then decides, so an off unit ignores it and an onsite unit first checks
            // canLeaveReport.
            if (report == null) return;
            // if selected unit is on the team which requested to move
            if (Singleton<GameManager>.instance.SelectedPoliceTeam == this.BaseObject)
            {
                Debug.Log("TARGET POINTED!");
                getState().goToReport(report);
            }
        }
         

        private void onCallAllAvailableUnits(ReportBase report)
        {
            Debug.Log("CALL ALL UNITS EVENT RECEIVED");
            behaviourState.allUnitsCalledTo(report);
        }

        /// <summary>
        /// Each arrival re-targets the report's current position with this same callback, so the
        /// drive repeats until targetReport is cleared or the follower's goal is replaced. Without
        /// a report, the unit radios "offduty" and patrols.
        /// </summary>
        private void OnPositionReach()
        {
            Debug.Log("OnPositionReach");
           
            if (targetReport!=null)
            BaseObject.Follower.GoTo( targetReport.transform.position, OnPositionReach);
            else
            {
                policeBase.tellOnRadio("offduty", 3, false, string.Empty);
                statePatrol.setActive();
            }
        }

        public void GetReadyForNextCall()
        {   
            Debug.Log("Getting ready for next call", this);
            removeAssignation();
            statePatrol.setActive();
        }

        public void removeAssignation()
        {
            // This also works with no target: the follow target is still cleared.
            if (targetReport != null)
            {
                targetReport.assignedTeams.Remove(policeBase);
            }
            targetReport = null;
            BaseObject.Follower.followedObject = null;
        }

        #endregion

        void Update()
        {
            // Skips the frame before Initialize has set a state and while game time is paused,
            // when the delta is zero.
            if (getState() != null && Singleton<GameManager>.instance.getGameTimeDelta()>0)
                getState().behave();
        }

        /// <summary>
        /// Must run before Update or any state trigger, since every state field and behaviourState
        /// start null.
        /// </summary>
        public void Initialize()
        {
            statePatrol = new PoliceBehaviourStatePatrol(this);
            stateOnway  = new PoliceBehaviourStateOnway(this);
            stateFighting  = new PoliceBehaviourStateFighting(this);
            stateOnsite = new PoliceBehaviourStateOnsite(this);
            stateChaseing = new PoliceBehaviourStateChase(this);
            stateOff = new PoliceBehaviourStateOff(this);
            behaviourState = statePatrol;
        }
    }
}
