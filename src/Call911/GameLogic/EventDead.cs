/*
 * Represents a dead person at an event scene. A team member resolves it by running down a timer
 * that starts at 60, and each call that ends with the timer at or below zero adds a report entry
 * naming the person.
 */
using Call911.Managers;
using UnityEngine;
using UnityEngine.UI;
using Call911.General;

namespace Call911.GameLogic
{
    internal class EventDead : EventPerson
    {
        public Fightable whatWasIt;

        public EventDead(EventScene eventScene, PersonDetails personDetails = null)
        {
            this.scene = eventScene;
            this.timeToResolve = 60;

            setIconOverlay("Icons/OnSite/on_site_dead");

            this.typeName = LocalizationEditor.LEManager.Get("ee.dead");

            if (personDetails == null)
            {
                appearance = new PersonDetails();
                // Uses two separate draws. About 30% become Old, then 70% × 30% ≈ 21% become
                // Children, and the remaining ≈49% keep the default type of a new PersonDetails.
                if (UnityEngine.Random.value > 0.7f) //0.7f - old dead
                {
                    appearance.type = "Old";
                }
                else if (UnityEngine.Random.value > 0.7f) //0.7f - children dead
                {
                    appearance.type = "Children";
                }
            }
            else
            {
                appearance = personDetails;
            }
            personTypeCode = "Dead";
        }

        public override bool resolve(MemberBehavior resolver)
        {
            // Progress scales with resolver efficiency and game time. With efficiency 2 and a
            // delta of 0.5, each call removes 1, so 60 calls finish it.
            timeToResolve -= resolver.getEfficiencyFor(this) * GameManager.instance.getGameTimeDelta();
            if (timeToResolve <= 0)
                scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.reported_dead").Replace("{1}", getName()));

            return isResolved();
        }

        public override bool isResolved()
        {
            return timeToResolve <= 0;
        }

        public override string getCode()
        {
            return "DEAD";
        }
    }
}
