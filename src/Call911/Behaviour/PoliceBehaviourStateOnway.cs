namespace Call911.Behaviour
{
    using Call911.Follower;
    using Call911.Report;

    /// <summary>
    /// The unit drives to a place or to its target report. Near the report it goes on site and
    /// joins the report's scene; a report that starts moving is chased.
    /// </summary>
    public class PoliceBehaviourStateOnway : PoliceBehaviourState
    {
        public PoliceBehaviourStateOnway(PoliceBehaviourComponent controller) : base(controller)
        {
        }

        public override string getName()
        {
            return "ONWAY";
        }

        /// <summary>
        /// Without a target report (a place order) the follower's arrival ends the trip.
        /// </summary>
        public override void behave()
        {
            ReportBase report = controller.getTargetReport();
            if (report == null)
            {
                return;
            }
            if (controller.policeBase.Follower.IsNearTarget(report.transform.position))
            {
                targetReached();
            }
            else if (controller.getState() != controller.stateChaseing && (report.Follower as GroundFollower).myPath != null)
            {
                targetRunsAway();
            }
        }

        /// <summary>
        /// Stops the drive and a fleeing report (it is caught), goes on site (onto the report) and
        /// joins its scene.
        /// </summary>
        public override void targetReached()
        {
            ReportBase report = controller.getTargetReport();
            controller.policeBase.Follower.Abort();
            report.Follower.Abort();
            controller.stateOnsite.setActive();
            report.reportInstance.eventScene.addSquad(controller.policeBase.squad);
        }

        public override void targetRunsAway()
        {
            controller.stateChaseing.setActive();
            controller.policeBase.Follower.follow(controller.getTargetReport().Follower as GroundFollower);
        }
    }
}
