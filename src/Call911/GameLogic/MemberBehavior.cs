/*
 * Drives one team member at an incident scene as a small state machine that iterate advances with
 * elapsed virtual time. A waiting member re-scores the scene's elements about once per virtual
 * second and starts working the one with the highest priority. A working member calls the
 * element's resolve each tick until it reports completion. A fighting member counts down its
 * fighter's shot timer and fires at a fighting criminal. One of the three setParameters methods
 * fills the priority and efficiency tables, keyed by element code, and initiate sets the scene;
 * both must happen before iterate or tryToResolve look anything up.
 */
using Assets.Scripts.General;
using Call911.Managers;
using Call911.Police;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Call911.GameLogic
{
    [Serializable]
    public class MemberBehavior
    {
        /// <summary>
        /// Member this behavior acts for; its type, fighter, squad, rank and buffs feed every
        /// decision below.
        /// </summary>
        public TeamMember member;

        public EventScene scene;

        /// <summary>
        /// Element being worked; set by pickElement or tryToResolve, and cleared by work when the
        /// element is resolved or inactive.
        /// </summary>
        public EventElement workTarget;

        /// <summary>
        /// Current gunfire target; iterate replaces it once it is under 50 health points or no
        /// longer fighting.
        /// </summary>
        public Fightable shootTarget;

        /// <summary>
        /// Same object as shootTarget cast to EventCriminal, updated only when iterate re-picks a
        /// target.
        /// </summary>
        public EventCriminal shootTargetDebug;

        public MemberState state;

        /// <summary>
        /// Countdown in virtual time to the next element pick while waiting; reset to 1 after each
        /// pick.
        /// </summary>
        public float timeToThink;

        /// <summary>
        /// Weight per element code used by priorityFor; 0 means the member never takes that code on
        /// its own and refuses orders for it.
        /// </summary>
        public NiceDictionary<string, float> priorities = new NiceDictionary<string, float>();

        /// <summary>
        /// Base rate per element code, scaled by getEfficiencyFor; tryToResolve accepts an order
        /// only when that result is positive.
        /// </summary>
        public NiceDictionary<string, float> efficiency = new NiceDictionary<string, float>();

        public enum MemberState
        {
            WAITING,
            FIGHTING,
            WORKING,
            INJURIED,
            DEAD
        }

        /// <summary>
        /// Police profile: criminals outrank most work, but a heavily injured person at 11 beats a
        /// plain criminal at 10, and hospital transport is never chosen.
        /// </summary>
        public void setParametersPol()
        {
            this.priorities.Add("CRIMINAL.FIGHTING", 9f);
            this.priorities.Add("CRIMINAL.INCHAINS", 2f);
            this.priorities.Add("CRIMINAL", 10f);
            this.priorities.Add("INJURED", 5f);
            this.priorities.Add("INJURED.HEAVY", 11f);
            this.priorities.Add("INJURED.TOHOSPITAL", 0f);
            this.priorities.Add("FIRE", 4f);
            this.priorities.Add("TECH", 3f);
            this.priorities.Add("DEAD", 2f);
            this.priorities.Add("SEARCH", 4f);

            this.efficiency.Add("CRIMINAL.FIGHTING", 1f);
            this.efficiency.Add("CRIMINAL.INCHAINS", 1f);
            this.efficiency.Add("CRIMINAL", 1f);
            this.efficiency.Add("INJURED", 0.5f);
            this.efficiency.Add("INJURED.HEAVY", 0.1f);
            this.efficiency.Add("INJURED.TOHOSPITAL", 0f);
            this.efficiency.Add("FIRE", 0.5f);
            this.efficiency.Add("TECH", 0.5f);
            this.efficiency.Add("DEAD", 1f);
            this.efficiency.Add("SEARCH", 0.75f);
        }

        /// <summary>
        /// Medical profile: ignores criminals, puts heavy injuries first at 15 and gives hospital
        /// transport a high rate of 10.
        /// </summary>
        public void setParametersMed()
        {
            this.priorities.Add("CRIMINAL.FIGHTING", 0f);
            this.priorities.Add("CRIMINAL.INCHAINS", 0f);
            this.priorities.Add("CRIMINAL", 0f);
            this.priorities.Add("INJURED", 10f);
            this.priorities.Add("INJURED.HEAVY", 15f);
            this.priorities.Add("INJURED.TOHOSPITAL", 9f);
            this.priorities.Add("FIRE", 3f);
            this.priorities.Add("TECH", 2f);
            this.priorities.Add("DEAD", 2f);
            this.priorities.Add("SEARCH", 1f);

            this.efficiency.Add("CRIMINAL.FIGHTING", 1f);
            this.efficiency.Add("CRIMINAL.INCHAINS", 0f);
            this.efficiency.Add("CRIMINAL", 0f);
            this.efficiency.Add("INJURED", 1.5f);
            this.efficiency.Add("INJURED.HEAVY", 1.5f);
            this.efficiency.Add("INJURED.TOHOSPITAL", 10f);
            this.efficiency.Add("FIRE", 0.2f);
            this.efficiency.Add("TECH", 0.2f);
            this.efficiency.Add("DEAD", 1f);
            this.efficiency.Add("SEARCH", 0.5f);
        }

        /// <summary>
        /// Fire profile: heavy injuries at 15 and fire at 13 lead, while criminals and the dead get
        /// priority 0.
        /// </summary>
        public void setParametersFire()
        {
            this.priorities.Add("CRIMINAL.FIGHTING", 0f);
            this.priorities.Add("CRIMINAL.INCHAINS", 0f);
            this.priorities.Add("CRIMINAL", 0f);
            this.priorities.Add("INJURED", 3f);
            this.priorities.Add("INJURED.HEAVY", 15f);
            this.priorities.Add("INJURED.TOHOSPITAL", 0f);
            this.priorities.Add("FIRE", 13f);
            this.priorities.Add("TECH", 10f);
            this.priorities.Add("DEAD", 0f);
            this.priorities.Add("SEARCH", 10f);

            this.efficiency.Add("CRIMINAL.FIGHTING", 1f);
            this.efficiency.Add("CRIMINAL.INCHAINS", 0f);
            this.efficiency.Add("CRIMINAL", 0f);
            this.efficiency.Add("INJURED", 0.5f);
            this.efficiency.Add("INJURED.HEAVY", 0.1f);
            this.efficiency.Add("INJURED.TOHOSPITAL", 0f);
            this.efficiency.Add("FIRE", 1.5f);
            this.efficiency.Add("TECH", 1.5f);
            this.efficiency.Add("DEAD", 0f);
            this.efficiency.Add("SEARCH", 1f);
        }

        /// <summary>
        /// Resets to waiting with no target; a police member joins an ongoing fight at once.
        /// </summary>
        public void initiate(EventScene scene)
        {
            this.state = MemberState.WAITING;
            this.workTarget = null;
            this.scene = scene;

            if (scene.fightOnGoing && this.member.type == "police")
            {
                this.state = MemberState.FIGHTING;
            }
        }

        public virtual void iterate(float virtualTime)
        {
            // While the report's conversation is rolling, a waiting member does nothing, so the
            // countdown pauses too.
            if (this.state == MemberState.WAITING && !this.scene.reportInstance.isRollingConversation())
            {
                this.timeToThink -= virtualTime;
                if (this.timeToThink <= 0)
                {
                    // Any overshoot is dropped: 0.2 left minus a 0.5 step gives -0.3, which is
                    // reset to a full 1.
                    this.timeToThink = 1;

                    this.pickElement();

                    // No element was worth taking, so the scene runs its resolution check for this
                    // member.
                    if (this.state != MemberState.WORKING)
                    {
                        this.scene.checkResolved(this.member);
                    }
                }
            }
            else if (this.state == MemberState.WORKING)
            {
                this.work();
            }
            else if (this.state == MemberState.FIGHTING)
            {
                this.member.fighter.timeToShoot -= virtualTime;
                if (this.member.fighter.timeToShoot < 0)
                {
                    // Retarget when there is no target, or it fell under 50 health points, or it
                    // stopped fighting.
                    if (this.shootTarget == null || this.shootTarget.getHealthPoints() < 50 || (this.shootTarget as EventCriminal).state != CRIMINAL_STATES.STATE_FIGHTING)
                    {
                        this.shootTarget = this.pickRandomCriminal();
                        this.shootTargetDebug = this.shootTarget as EventCriminal;
                    }

                    // No fighting criminal is left: the scene's fight ends and the squad's siren
                    // visual turns blue.
                    if (this.shootTarget == null)
                    {
                        this.state = MemberState.WAITING;
                        this.scene.fightOnGoing = false;

                        this.member.assignedTo.uiElement.GetComponent<PoliceVisual>().setSyreneBlue();
                    }
                    else if (this.shootTarget.getHealthPoints() < 50)
                    {
                        this.state = MemberState.WAITING;
                    }
                    else
                    {
                        this.member.shootAt(this.shootTarget);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the element with the strictly highest priorityFor score, so on a tie the earlier
        /// one in iteration order wins and a score of 0 is never taken. Example for police: a plain
        /// criminal someone already works scores 10 - 1 = 9, an untouched heavy injury scores 11,
        /// so the injury is picked and told through startResolveBy.
        /// </summary>
        private void pickElement()
        {
            EventElement pickedElement = null;

            // Logs and returns, leaving the member waiting for the next countdown.
            if (this.scene == null || this.scene.getElements() == null)
            {
                Debug.LogError("NULL SCENE ELEMENTS!!!");
                return;
            }
            foreach (EventElement currentElement in scene.getElements().Values)
            {
                if (pickedElement == null && this.priorityFor(currentElement) > 0)
                {
                    pickedElement = currentElement;
                }
                else
                {
                    if (this.priorityFor(pickedElement) < this.priorityFor(currentElement))
                    {
                        pickedElement = currentElement;
                    }
                }
            }

            if (pickedElement != null)
            {
                this.state = MemberState.WORKING;
                this.workTarget = pickedElement;
                this.workTarget.startResolveBy(this.member);
            }
        }

        /// <summary>
        /// Runs each tick while WORKING and drops back to waiting when the target was resolved
        /// elsewhere or deactivated. When resolve(this) returns true, the end actions run inside
        /// try, so a failing action is only logged and the experience award and scene check still
        /// happen.
        /// </summary>
        private void work()
        {
            if (this.workTarget.isResolved() || this.workTarget.isActive == false)
            {
                this.state = MemberState.WAITING;
                this.workTarget = null;
                return;
            }
            if (this.workTarget.resolve(this))
            {
                try
                {
                    if (this.workTarget != null)
                        this.workTarget.executeActionsOnEnd();
                }
                catch (Exception ex)
                {
                    Debug.LogError("error executing actions.. " + ex + ex.StackTrace);
                }

                if (this.workTarget != null)
                    Debug.Log(this.workTarget.getCode() + " resolved!");

                // Flat 100 experience for each completed element.
                this.member.addExperience(100);

                this.scene.checkResolved(this.member);
            }
        }

        /// <summary>
        /// Releases the element from this member's resolvers and returns to waiting; a fighting
        /// member stops fighting too.
        /// </summary>
        public void leaveTask()
        {
            if (this.workTarget != null)
            {
                this.workTarget.stopResolveBy(this.member);
            }

            this.state = MemberState.WAITING;
        }

        /// <summary>
        /// Also removes the member from the on-site window when that window exists.
        /// </summary>
        public void leaveReport()
        {
            this.leaveTask();
            if (this.scene.reportBase.OnSiteWindow)
            {
                this.scene.reportBase.OnSiteWindow.removePoliceman(this.member);
            }
        }

        /// <summary>
        /// Uniform random choice among the scene's fighting criminals; null when there are none,
        /// which ends the fight in iterate.
        /// </summary>
        private Fightable pickRandomCriminal()
        {
            List<Fightable> fightingCrims = this.scene.getFightingCriminals();
            if (fightingCrims.Count > 0)
                return fightingCrims[UnityEngine.Random.Range(0, fightingCrims.Count)];
            else
                return null;
        }

        /// <summary>
        /// Being shot at switches the member straight to FIGHTING the shooter, whatever it was
        /// doing.
        /// </summary>
        public void attackedBy(Fightable shooter)
        {
            this.shootTarget = shooter;
            this.state = MemberState.FIGHTING;
        }

        public void fightStartsBy(EventCriminal eventCriminal)
        {
            this.shootTarget = eventCriminal;
            this.state = MemberState.FIGHTING;
        }

        /// <summary>
        /// Integer score: 0 for null, timers, inactive, resolved or blocked elements, otherwise the
        /// table weight minus 1 if anyone is already resolving it. The penalty is 1 whatever the
        /// resolver count, so police fire at 4 with two resolvers scores 3, equal to an untouched
        /// TECH element.
        /// </summary>
        private int priorityFor(EventElement ee)
        {
            if (ee == null || ee is EventTimer)
                return 0;

            if (ee.isActive == false)
                return 0;

            float value = this.priorities[ee.getCode()];

            if (ee.resolvers.Count > 0)
                value--;
            if (ee.isResolved())
                value = 0;
            if (ee.getBlockingElement() != null)
                value = 0;

            return (int)value;
        }

        /// <summary>
        /// A bomb gets a flat 5 extra when the member carries e_defuse equipment.
        /// </summary>
        public float getEfficiencyFor(EventElement ee)
        {
            float eff = this.getEfficiencyFor(ee.getCode());
            if (ee.id == "bomb" && this.member.hasEquipment("e_defuse"))
            {
                eff += 5;
            }
            return eff;
        }

        /// <summary>
        /// Base rate times (1 + rank / 6), plus 0.5 when the squad's first vehicle type buffs this
        /// code, plus the member's own buff. Example: INJURED at 1.5 and rank 2 gives 1.5 × 4/3 =
        /// 2.0, then 2.5 with a buffing vehicle.
        /// </summary>
        public float getEfficiencyFor(string code)
        {
            var eff = this.efficiency[code];
            eff *= 1 + (float)this.member.appearance.rank / 6;

            if (this.member.assignedTo != null && this.member.assignedTo.vehicles.Count > 0 && this.member.assignedTo.vehicles[0].ofType.getBuff().Contains(code))
                eff += 0.5f;

            eff += this.member.getBuffFor(code);

            return eff;
        }

        /// <summary>
        /// Forwards to the squad's UI element, so the member must be assigned to a squad.
        /// </summary>
        public void tellOnRadio(string textid, int time = 3, bool playradio = false, string value = "", bool register = false)
        {
            this.member.assignedTo.uiElement.tellOnRadio(textid, time, playradio, value, register);
        }

        /// <summary>
        /// Handles a player order. While fighting, an order on a person only retargets the
        /// shooting. IsSubclassOf does not match EventPerson itself. Otherwise the order is
        /// accepted only when both efficiency and priority are positive; it releases the former
        /// target and sets a waiting member working, while a fighting member keeps fighting.
        /// </summary>
        internal void tryToResolve(EventElement eventElement)
        {
            if (this.state == MemberState.FIGHTING && eventElement.GetType().IsSubclassOf(typeof(EventPerson)))
            {
                this.shootTarget = eventElement as EventPerson;

                this.tellOnRadio("roger", 3, true);
            }
            else if (this.getEfficiencyFor(eventElement) > 0 && priorityFor(eventElement) > 0)
            {
                this.tellOnRadio("roger", 3, true);

                // The old element loses this resolver before the new one gains it, so the member
                // is not counted on both.
                if (this.workTarget != null)
                    this.workTarget.stopResolveBy(this.member);
                this.workTarget = eventElement;
                this.workTarget.startResolveBy(this.member);
                if (this.state == MemberState.WAITING)
                    this.state = MemberState.WORKING;
            }
            else
            {
                this.tellOnRadio("unable", 3, true);
            }
        }
    }

    /// <summary>
    /// Pins the member at INJURIED on every tick; it never picks work, shoots or counts down
    /// timers.
    /// </summary>
    public class InjuriedBehavior : MemberBehavior
    {
        public override void iterate(float virtualTime)
        {
            this.state = MemberState.INJURIED;
        }
    }
}
