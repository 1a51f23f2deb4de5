/*
 * State for a unit at its report. Activation caches the report and moves the unit onto it. Every
 * request to leave goes through canLeaveReport, and leaveReportOrder runs before the base
 * handling. goToBase picks the nearest building that houses the first vehicle's type. behave sends
 * the unit off once its squad can no longer work.
 */
using System;
using Call911.Police;
using Call911.Follower;
using Call911.GameLogic;
using Call911.General;
using Call911.Report;
using Call911.Managers;
using UnityEngine;
using LocalizationEditor;

namespace Call911.Behaviour
{
    public class PoliceBehaviourStateOnsite : PoliceBehaviourState
    {        
        /// <summary>
        /// Copied from the controller's targetReport on activation.
        /// </summary>
        public ReportBase atReport; // we can cache it

        public PoliceBehaviourStateOnsite(PoliceBehaviourComponent ctrl) : base( ctrl)
        {
        }
        /// <summary>
        /// The report must be non-null. Base setActive is not called, so the follower is not
        /// aborted here.
        /// </summary>
        public override void setActive()
        {
            atReport = controller.getTargetReport();
            // teleport
            controller.policeBase.transform.position = atReport.transform.position;
            controller.changeStateTo(this);
        }
        public override string getName()       
        {      
            return "ONSITE";
        }

        public override void goToBase()
        {
            // "resolved" is radioed before the search, even if the unit then cannot drive back.
            controller.policeBase.tellOnRadio("resolved", 3, true);
            Vector3 nearestPosition = Vector3.zero;
            ObjectBase nearestBase = null;
            int minDistance = int.MaxValue;
            foreach (ObjectBase building in Singleton<GameManager>.instance.infastructureList)
            {
                // Only buildings whose homeFor matches the first vehicle's type count. Distances
                // are truncated to whole units, so the first building found wins a tie.
                if (building.infrastructure.ofType.homeFor.Equals(controller.policeBase.squad.vehicles[0].ofType.type))
                {
                    int distance = (int)Vector3.Distance(building.transform.position, controller.transform.position);
                    if (minDistance > distance)
                    {
                        nearestPosition = building.transform.position;
                        nearestBase = building;
                        minDistance = distance;
                    }
                }
            }

            // If no building matched, nearestPosition stays at Vector3.zero.
            if (canBackToBase())
                controller.GoToPlace(nearestPosition);
        }

        public override void goToPlace(Vector3 place)
        {
            if (canLeaveReport())
            {           
                controller.policeBase.leaveReportOrder();
                base.goToPlace(place);
            }
        }

        /// <summary>
        /// The checks run in order. With no report or no on-site list the unit may leave. The last
        /// team on site may not leave while the scene has injured people. A fighting squad may not
        /// leave, and neither may the first squad on a squad-block report. For example, one team on
        /// site with two injured returns false with "unable".
        /// </summary>
        public bool canLeaveReport()
        {
            if (atReport == null || atReport.getTeamsOnSite() == null)
                return true;
            if (atReport.getTeamsOnSite().Count == 1 && atReport.reportInstance.eventScene.countType<Injuried>()>0)
            {   // taken injuried! 
                controller.policeBase.tellOnRadio("unable", 3, true);
                return false;
            }

            if (controller.policeBase.squad.isFighting())
            {
                controller.policeBase.tellOnRadio("underfire", 3, true);
                return false;
            }

            // The first list entry is compared with the squad, so the list must not be empty at
            // this point.
            if (atReport.reportInstance.ofType.id == "rep_squadblock" && atReport.getTeamsOnSite()[0] == controller.policeBase.squad)
            {
                controller.policeBase.tellOnRadio("unable", 3, true);
                return false;
            }

            return true;

        }
        public override void goToReport(ReportBase report)
        {
            if (canLeaveReport())
            {    
                controller.policeBase.leaveReportOrder();
                base.goToReport(report);
            }

        }

        public override void goToBase(Vector3 position)
        {
            if (canLeaveReport())
            {
                controller.policeBase.leaveReportOrder();
                base.goToBase(position);
            }
        }

         
        /// <summary>
        /// A unit on site does not react to sighting other reports.
        /// </summary>
        public override bool ReactToVision(ReportBase rb)
        {
            return false;
        }

        public override void behave()
        {
            // Base behave is empty; only the squad check below has an effect.
            base.behave();

            PoliceBase myBase = (PoliceBase)controller.BaseObject;
            if (!myBase.squad.canWork() )
                controller.goOff();
        }
        
    }
}
