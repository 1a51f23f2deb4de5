using UnityEngine;


using Call911.Managers;

namespace Call911.GameLogic
{
    /**
     * represents a criminal in police vehicle how have to be parked to prison
     */
    public class EventCriminalInChains : EventCriminal
    {
        //is this criminal taken to prison?
        //if not, then this flag can trigger endless task
        private bool taken;

        /// <summary>
        /// Only scene and appearance carry over from the restrained criminal; taken starts false,
        /// so the task stays open until a vehicle accepts them.
        /// </summary>
        public EventCriminalInChains(EventCriminal eventCriminal)
        {
            this.scene = eventCriminal.scene;
            this.appearance = eventCriminal.appearance;

            this.typeName = LocalizationEditor.LEManager.Get("ee.needpolt");
            setIconOverlay("Icons/OnSite/on_site_toprison", false);
            state = CRIMINAL_STATES.STATE_INCHAINS;
        }

        public override string getCode()
        {
            return "CRIMINAL.INCHAINS";
        }

        /**
         * assign police and parked it to prison
         */
        public override bool resolve(MemberBehavior resolver)
        {
            // With no free place, nothing changes and false is returned, so the criminal stays on
            // the scene and can be resolved again later.
            if (resolver.member.assignedTo.uiElement.hasFreePlace())
            {
                resolver.member.assignedTo.uiElement.takeCriminal(this);
                // Removed from the scene only after the vehicle has taken them.
                scene.removeElement(this);

                taken = true;

                return true;
            }

            return false;

        }

        /**
         * returns whether the criminal has been taken to prison
         * if criminal hasn't left the vehicle yet
         * then this element triggers endless task
         */
        public override bool isResolved()
        {
            return taken;
        }
    }
}
