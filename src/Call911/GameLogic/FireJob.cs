/*
 * Models a fire, or a technical obstacle when isTechnical is set, as a scene element with a work
 * amount that members wear down. Each tick adds workChange times virtual time to work, capped at
 * 1000. About every 20 to 29 time units, a fire may hurt one random resolver. resolve subtracts
 * the member's efficiency times the game time delta. When work reaches zero, it adds an
 * extinguished or fixed entry to the report and removes itself from the scene.
 */
using System.Xml.Serialization;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using UnityEngine;

namespace Call911.GameLogic
{
    public class FireJob : EventElement
    {
        public bool isTechnical;
        public float work;
        public float workChange;

        /// <summary>
        /// The first hurt check comes after 30 time units; later checks come after a random 20 to
        /// 29.
        /// </summary>
        private float timeToHurt = 30;

        public FireJob(EventScene es, bool isTechnical = false)
        {
            scene = es;
            this.isTechnical = isTechnical;
            if (isTechnical == false)
            {
                iconName = "Icons/OnSite/on_site_fire";
                if (workChange != 0)
                    setIconOverlay("Icons/OnSite/on_site_fire", true);
                typeName = LocalizationEditor.LEManager.Get("ee.fire");
            }
            else
            {
                iconName = "Icons/OnSite/on_site_tech";
                typeName = LocalizationEditor.LEManager.Get("ee.obstacle");
            }
            // Both kinds start with 100 work.
            work = 100;
        }


        public override void iterate(float virtualTime)
        {
            if (isActive)
            {
                // For example, workChange 2 with a step of 0.5 adds 1; a negative workChange
                // shrinks the fire without any member.
                work = work + workChange * virtualTime;
                if (work > 1000)
                    work = 1000;


                timeToHurt -= virtualTime;
                // The countdown runs for technical jobs too, but only fires can hurt.
                if (timeToHurt < 0 && !isTechnical)
                {
                    timeToHurt = Random.Range(20, 30);
                    if (resolvers.Count > 0)
                    {
                        Debug.LogWarning("Fire hurts someone...");
                        int sel = Random.Range(0, resolvers.Count);
                        // A resolver is hurt when their fire resistance is below a random value in
                        // [0,1], so resistance 0.7 is hurt about 30% of the time.
                        if (resolvers[sel].getFireResistance() < Random.value)
                            resolvers[sel].fighter.changeHPBy(Random.Range(-5, -16));
                    }
                }

            }

        }

        public override bool resolve(MemberBehavior member)
        {
            // timeToResolve is kept equal to the remaining work.
            work -= member.getEfficiencyFor(this) * GameManager.instance.getGameTimeDelta();
            timeToResolve = work;
            if (work <= 0)
            {
                if (isTechnical == false)
                    scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.extinguished").Replace("{1}", getName()));
                else
                    scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.fixed").Replace("{1}", getName()));
                // Once removed, the element no longer counts toward the scene's resolution.
                scene.removeElement(this);
                return true;
            }
            return false;
        }

        public override bool isResolved()
        {
            if (work <= 0)
                return true;

            return false;
        }

        public override string getCode()
        {
            if (isTechnical)
                return "TECH";

            return "FIRE";
        }

        public override void startResolveBy(TeamMember member)
        {
            base.startResolveBy(member);

            if (isTechnical)
            {
                Debug.Log("TECHJOB IS BEEING RESOLVED!");
                setIconOverlay("Icons/OnSite/on_site_techwork", true);
            }
            else
            {
                Debug.Log("FIREJOB IS BEEING RESOLVED!");
                setIconOverlay("Icons/OnSite/on_site_ext", true);
            }
        }

        /// <summary>
        /// A custom text is shown with the type name in brackets; otherwise only the type name is
        /// shown.
        /// </summary>
        public override string getName()
        {
            if (string.IsNullOrEmpty(text) == false)
                return text + " (" + typeName + ")";

            return typeName;
        }
    }
}
