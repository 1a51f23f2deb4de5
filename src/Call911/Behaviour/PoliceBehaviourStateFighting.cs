/*
 * Two derived states. CHASE is the onway state under another name, which the controller uses while
 * following a moving report. FIGHT builds on the onsite state, marking the unit with a red siren.
 * It goes off when the squad can no longer work.
 */
using Call911.Police;
using Call911.Managers;

namespace Call911.Behaviour
{
    public class PoliceBehaviourStateChase : PoliceBehaviourStateOnway
    {
        public PoliceBehaviourStateChase(PoliceBehaviourComponent controller) : base( controller)
        {
        }
        public override string getName()
        {
            return "CHASE";
        }
    }


    public class PoliceBehaviourStateFighting : PoliceBehaviourStateOnsite
    { 
        public PoliceBehaviourStateFighting(PoliceBehaviourComponent ctrl) : base( ctrl)
        {
        }

        /// <summary>
        /// Unlike the onsite state, this does not teleport the unit. It does not call base either,
        /// so the follower is not aborted.
        /// </summary>
        public override void setActive()
        {
            atReport = controller.getTargetReport();
            controller.policeBase.GetComponent<PoliceVisual>().setSyreneRed();
            controller.changeStateTo(this);
        }
        public override string getName()       
        {      
            return "FIGHT";
        }
        public override void behave()
        {
            base.behave();

            // BaseObject is cast to PoliceBase, so this state assumes it drives a police unit.
            PoliceBase myBase = (PoliceBase) controller.BaseObject;
            if (!myBase.squad.canWork())
                controller.goOff();
        }
    }
}
