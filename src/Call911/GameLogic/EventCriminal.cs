namespace Call911.GameLogic
{
    using System.Collections.Generic;
    using Call911.Managers;
    using LocalizationEditor;
    using UnityEngine;

    /// <summary>
    /// A person the police deal with: a suspect is arrested and left in chains for a vehicle to
    /// take to prison, or fined when a ticket is set; a witness (arrest=false) is questioned and
    /// let go. An aggressive one may start a fight when the police come, and shoots back while it
    /// lasts.
    /// </summary>
    public class EventCriminal : EventPerson
    {
        public CRIMINAL_STATES state = CRIMINAL_STATES.STATE_CALM;

        /// <summary>
        /// Chance, from 0 to 1, that the criminal fights when the police start the arrest.
        /// </summary>
        public float aggression;

        /// <summary>
        /// The fine the police give instead of an arrest; 0 means an arrest.
        /// </summary>
        public int ticket;

        public bool arrest = true;

        public Fightable shootTarget;

        private bool approached;

        public EventCriminal()
        {
            personTypeCode = "Criminal";
            typeName = LEManager.Get("ee.criminal");
        }

        public EventCriminal(EventScene eventScene) : this()
        {
            scene = eventScene;
        }

        public override string getCode()
        {
            return state == CRIMINAL_STATES.STATE_FIGHTING ? "CRIMINAL.FIGHTING" : "CRIMINAL";
        }

        /// <summary>
        /// A fighting criminal draws the resolver into the fight. The first approach may start
        /// one (always does with the console's alwaysfight); otherwise the work runs down and the
        /// criminal leaves the scene, arrested, fined or let go.
        /// </summary>
        public override bool resolve(MemberBehavior resolver)
        {
            if (state == CRIMINAL_STATES.STATE_FIGHTING)
            {
                resolver.attackedBy(this);
                return false;
            }
            if (!approached)
            {
                approached = true;
                if (Preferences.alwaysFight || aggression > Random.value)
                {
                    scene.notifyFightStartsBy(this);
                    return false;
                }
            }
            timeToResolve -= resolver.getEfficiencyFor(this) * GameManager.instance.getGameTimeDelta();
            if (timeToResolve > 0)
            {
                return false;
            }
            scene.removeElement(this);
            if (ticket > 0)
            {
                Statistics statistics = GameManager.instance.levelData.statistics;
                statistics.ticketsGivenTotal++;
                statistics.ticketsGivenTotalValue += ticket;
                scene.reportInstance.addReportEntry(LEManager.Get("afterActionReport.ticket").Replace("{1}", getName()));
            }
            else if (arrest)
            {
                scene.addElement(id, new EventCriminalInChains(this));
                scene.reportInstance.addReportEntry(LEManager.Get("afterActionReport.arrested").Replace("{1}", getName()));
            }
            return true;
        }

        /// <summary>
        /// While fighting, shoots at a random member on site whenever the weapon is ready.
        /// </summary>
        public override void iterate(float virtualTime)
        {
            if (!isActive || state != CRIMINAL_STATES.STATE_FIGHTING)
            {
                return;
            }
            fighter.timeToShoot -= virtualTime;
            List<Fightable> members = scene.getMembers();
            if (fighter.timeToShoot < 0 && members.Count > 0)
            {
                shootTarget = members[Random.Range(0, members.Count)];
                fighter.shootAt(shootTarget);
            }
        }

        public override void notifyFightStarts()
        {
            if (Preferences.alwaysFight || aggression > 0)
            {
                state = CRIMINAL_STATES.STATE_FIGHTING;
            }
        }

        /// <summary>
        /// A shot starts the criminal fighting back, unless it is already in chains.
        /// </summary>
        public override void notifyIsShotAtBy(Fightable shooter)
        {
            if (state != CRIMINAL_STATES.STATE_INCHAINS)
            {
                state = CRIMINAL_STATES.STATE_FIGHTING;
                shootTarget = shooter;
            }
        }

        /// <summary>
        /// Adds fight (aggression), ticket, arrest and escape to the parameters of every element.
        /// </summary>
        public override void setParameter(string parameter)
        {
            string[] pair = parameter.Trim().ToLower().Split('=');
            switch (pair[0])
            {
                case "fight":
                    aggression = number(pair[1]);
                    break;
                case "ticket":
                    ticket = (int)number(pair[1]);
                    break;
                case "arrest":
                    arrest = pair[1] != "false";
                    break;
                case "escape":
                    escape();
                    break;
                default:
                    base.setParameter(parameter);
                    break;
            }
        }

        /// <summary>
        /// The criminal gets away: it leaves the scene, which then counts its criminals as escaped.
        /// </summary>
        private void escape()
        {
            isActive = false;
            scene.criminalsEscaped = true;
            scene.removeElement(this);
            scene.reportInstance.addReportEntry(LEManager.Get("afterActionReport.escaped").Replace("{1}", getName()));
        }
    }
}
