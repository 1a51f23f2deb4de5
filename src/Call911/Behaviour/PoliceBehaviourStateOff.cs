/*
 * State of a unit taken out of play by goOff. Every trigger is overridden to do nothing, vision
 * always fails and behave is empty, so orders and events are ignored. Activation still aborts
 * movement through the base setActive.
 */
using UnityEngine;
using Call911.Police;
using Call911.Managers;

namespace Call911.Behaviour
{
    public class PoliceBehaviourStateOff : PoliceBehaviourState
    {
        public PoliceBehaviourStateOff(PoliceBehaviourComponent ctrl) : base( ctrl)
        {
        }
        public override void setActive()
        {       
            // Calling base stops the follower as the unit is deactivated.
            base.setActive();
        }
        public override void behave()
        {
        }
        public override string getName()
        {
            return "OFF";
        }

        public override void allUnitsCalledTo(Report.ReportBase report)
        {
            // do nothing!
        }

        public override void collidesWith(Collider other)
        {
        }

        public override bool ReactToVision(Report.ReportBase rb)
        {
            return false;
        }
        public override void goToPlace(Vector3 place)
        {
        }

        public override void goToReport(Report.ReportBase report)
        {
           
        }

        public override void goToBase(Vector3 position)
        {
            // do nothing
        }
        public override void goToBase()
        {
            // do nothing
        }
    }
}
