/*
 * A person at an incident scene that can fight through its own Fighter helper, which holds the
 * health, marksmanship and fight icon behind the Fightable calls. When the Fighter reports an
 * injury, the person is swapped in the scene for an Injuried under the same id. When it reports
 * death, die swaps the person for an EventDead, lowers the report's opinion scores and counts the
 * death. If the dead person was an injured team member, the death is also recorded against that
 * member and the member leaves the unassigned pool.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;
using Call911.Managers;

namespace Call911.GameLogic
{
    /// <summary>
    /// Lets XML serialization write and read Injuried objects where an EventPerson is expected.
    /// </summary>
    [XmlInclude(typeof(Injuried))]
    public class EventPerson : EventElement, Fightable
    {
        [XmlIgnore]
        public Fighter fighter;


        /** responsible for draw person's appearance */
        [XmlIgnore]
        public PersonDetails appearance = new PersonDetails();

        [XmlIgnore]
        private EquipmentInstance weapon;

        public string personTypeCode;

        public EventPerson()
        {
            // Fighter is XmlIgnore, so every instance, including ones built by the serializer
            // through this constructor, gets its fighter here.
            fighter = new Fighter(this);
        }

        public virtual string getPersonTypeCode()
        {
            return personTypeCode;
        }

        /*
         * delets the person. adds final opinion handicaps
         */
        public void die()
        {
            scene.removeElement (this);

            // The EventDead reuses the removed person's id, so it takes the person's slot in the
            // scene.
            EventDead ed = new EventDead (scene, appearance);
            scene.addElement (id, ed);

            scene.reportInstance.addReportEntry (LocalizationEditor.LEManager.Get ("afterActionReport.has_died").Replace ("{1}", getName()));
            // Each death costs 10 from both the final opinion and the on-ignore opinion, and marks
            // the on-ignore opinion as set.
            scene.reportInstance.finalOpinion -= 10;
            scene.reportInstance.onIgnoreOpinion -= 10;
            scene.reportInstance.onIgnoreOpinionSet = true;

            GameManager.instance.levelData.statistics.death++;

            //in common, person that died was a policeman :(
            if (this is Injuried && (this as Injuried).whatWasIt is TeamMember)
            {
                // Only an Injuried carries whatWasIt, so a team member counts here only after
                // first being injured and then dying.
                TeamMember tm = (this as Injuried).whatWasIt as TeamMember;
                ed.whatWasIt = tm;
                GameManager.instance.levelData.statistics.addTeamMemberEvent (tm, TeamMemberEvent.TeamMemberEventType.DEAD);

                //remove policeman from pool
                GameManager.instance.levelData.unassignedPoliceman.Remove(tm);
            }
        }

        internal virtual UnityEngine.Sprite getTypeSprite()
        {
            return Resources.Load<Sprite>("Icons/PersonIcons/PersonIcon_" + this.getPersonTypeCode());
        }

        //implementation of the Fightable interface

        public virtual void setHealthPoints(float hp)
        {
            fighter.healthPoints = hp;
        }

        public virtual void notifyFightStarts()
        {
           
        }

        public override string getName()
        {
            // A non-empty text wins; otherwise a name "X" and type "Y" give "X (Y)".
            if (!string.IsNullOrEmpty(text)) {
                return text;
            } else {
                return appearance.name + " (" + typeName + ")";
            }
        }

        public virtual float getHealthPoints()
        {
            return fighter.healthPoints;
        }

        public virtual void takeDamage(Fightable shooter, EquipmentInstance weapon)
        {
            fighter.takeDamage(shooter, weapon);
        }

        public virtual void shootAt(Fightable target)
        {
            Debug.LogError("shouldnt happen");
        }

        public virtual void notifyInjuried()
        {
            scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.severly_injured").Replace("{1}", getName()));
            scene.removeElement(this);
            Injuried injuried = new Injuried(scene, appearance);
            // The replacement starts with a negative hpChange drawn from between -0.05 and -0.5.
            injuried.hpChange = UnityEngine.Random.Range(-0.05f, -0.5f);
            scene.addElement(id, injuried);

        }

        public virtual void notifyDead()
        {
            die();
        }

        public virtual void notifyIsShotAtBy(Fightable shooter)
        {
            throw new NotSupportedException();
        }

        public override string getCode()
        {
            throw new NotSupportedException();
        }

        public bool hasVest()
        {
            return false;
        }


        //temporary, let me serialize string for author
        internal void setWeapon(string value)
        {
            Debug.Log("weapon set: '" + value + "'");
            // The weapon type is looked up by the given code in the game's equipment table, and a
            // fresh instance is made from it.
            this.weapon = new EquipmentInstance(GameContent.instance.allTypeEquipent[value]);

        }

        public EquipmentInstance getWeapon()
        {
            return this.weapon;
        }

        public OnSiteElementUI getOnSiteElement()
        {
            return fighter.fightIcon;
        }

        public float getMarksmanship()
        {
            return fighter.marksmanship;
        }
    }
}
